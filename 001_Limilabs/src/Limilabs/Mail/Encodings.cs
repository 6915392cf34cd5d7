using System.Text;

namespace Limilabs.Mail
{
    internal static class Encodings
    {
        public static Encoding Utf8WithoutBom()
        {
            return new UTF8Encoding(false);
        }

        /// <summary>
        /// One character a byte (ISO-8859-1): protocol text such as DNS names read and written
        /// without loss.
        /// </summary>
        public static Encoding Default
        {
            get { return Encoding.GetEncoding("iso-8859-1"); }
        }

        public static Encoding Ascii
        {
            get { return Encoding.ASCII; }
        }

        public static Encoding Utf8
        {
            get { return Encoding.UTF8; }
        }

        /// <summary>
        /// UTF-16, little-endian.
        /// </summary>
        public static Encoding Unicode
        {
            get { return Encoding.Unicode; }
        }
    }
}
