/*
 * Algorithm object identifiers as dotted strings: symmetric ciphers first, then hash functions.
 */
namespace Limilabs.Cryptography
{
    [___0__(0)]
    public static class CommonOids
    {
        /// <summary>
        /// Each literal passes through ____00._0 before being stored; the cipher literals are the
        /// CBC-mode identifiers of Triple DES and of AES with 128, 192 and 256 bit keys.
        /// </summary>
        public static string TrippleDes = ____00._0("1.2.840.113549.3.7");
        public static string Aes128 = ____00._0("2.16.840.1.101.3.4.1.2");
        public static string Aes192 = ____00._0("2.16.840.1.101.3.4.1.22");
        public static string Aes256 = ____00._0("2.16.840.1.101.3.4.1.42");

        public static string Md5 = ____00._0("1.2.840.113549.2.5");
        public static string Sha1 = ____00._0("1.3.14.3.2.26");
        public static string Sha224 = ____00._0("2.16.840.1.101.3.4.2.4");
        public static string Sha256 = ____00._0("2.16.840.1.101.3.4.2.1");
        public static string Sha384 = ____00._0("2.16.840.1.101.3.4.2.2");
        public static string Sha512 = ____00._0("2.16.840.1.101.3.4.2.3");
    }
}
