/*
 * Computes the older NTLM responses. Create encrypts the challenge under the NT hash from NTOWFv1,
 * and CreateLM encrypts it under a key built from the upper-cased ASCII password in GenerateKey.
 * Both go through DES, which splits a 21-byte key into three 7-byte pieces, widens each piece to a
 * DES key with CreateDESKey, and encrypts the same 8 challenge bytes three times for a 24-byte
 * result. NTv2 reuses NTOWFv1 and DES.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Limilabs.Client.Authentication
{
    internal class ORDCrypt
    {
        /// <summary>
        /// This is the plaintext block that GenerateKey encrypts under each half of the password.
        /// </summary>
        static readonly byte[] StandardBytes = new byte[] { 0x4B, 0x47, 0x53, 0x21, 0x40, 0x23, 0x24, 0x25 };
        /// <summary>
        /// Fills each 8-byte half of the key when the password is empty, and fills the second half
        /// when the password has fewer than 8 characters.
        /// </summary>
        static readonly byte[] DefaultSpecialBytes = new byte[] { 0xAA, 0xD3, 0xB4, 0x35, 0xB5, 0x14, 0x04, 0xEE };

        readonly string password;
        readonly byte[] challengeBytes;

        /// <summary>
        /// Both values are kept as given; challengeBytes must hold at least 8 bytes because DES
        /// reads 8 bytes from offset 0.
        /// </summary>
        public ORDCrypt ( string password, byte[] challengeBytes )
        {
            this.password = password;
            this.challengeBytes = challengeBytes;
        }

        /// <summary>
        /// Returns the 24-byte NT response made by DES over the challenge, keyed by the 21-byte
        /// NTOWFv1 value.
        /// </summary>
        public byte[] Create ()
        {
            return DES ( NTOWFv1 ( password ), challengeBytes );
        }

        /// <summary>
        /// Returns the 24-byte LM response made by DES over the challenge, keyed by the 21 bytes
        /// from GenerateKey.
        /// </summary>
        public byte[] CreateLM ()
        {
            return DES ( GenerateKey ( password ), challengeBytes );
        }

        /// <summary>
        /// Copies 16 bytes of the MD4 hash of the UTF-16 password into a 21-byte array and leaves
        /// the last five bytes zero, which is the length DES needs for three 7-byte keys. A null
        /// password is hashed as empty input.
        /// </summary>
        internal static byte[] NTOWFv1 ( string password )
        {
            byte[] key = new byte[21];
            MD4 md4 = MD4.Create ();
            byte[] passwordBytes = password == null ? new byte[0] : Encoding.Unicode.GetBytes ( password );
            Array.Copy ( md4.ComputeHash ( passwordBytes ), 0, key, 0, 16 );
            return key;
        }

        // Password will be converted to a 14 byte, null-padded, upper-cased OEM
        // string.  Then a useless LM hash will be constructed from this password.
        // The message 'KGS!@#$%' will then be encrypted using that as the key - this
        // results in the final 16 byte key-peice.
        byte[] GenerateKey ( string password )
        {
            //generate the LM Hash
            byte[] key = new byte[21];
            // Uses single DES in ECB mode, encrypting one 8-byte block per key half.
            DES tdes = System.Security.Cryptography.DES.Create ();
            tdes.Mode = CipherMode.ECB;

            // For a null or empty password, both halves are the default bytes and no encryption
            // runs.
            if (string.IsNullOrEmpty ( password )) {
                Array.Copy ( DefaultSpecialBytes, 0, key, 0, 8 );
                Array.Copy ( DefaultSpecialBytes, 0, key, 8, 8 );
                return key;
            } else {
                // The first half is keyed from password characters 0 to 6.
                tdes.Key = CreateDESKey ( password, 0 );
                using (ICryptoTransform cryptTransform = tdes.CreateEncryptor ()) {
                    cryptTransform.TransformBlock ( StandardBytes, 0, 8, key, 0 );
                }

                // With fewer than 8 characters there is no second piece; for example, a
                // 7-character password gets the default bytes at 8 to 15. Bytes 16 to 20 stay zero
                // in every case.
                if (password.Length < 8) {
                    Array.Copy ( DefaultSpecialBytes, 0, key, 8, 8 );
                    return key;
                }
                // The second half is keyed from characters 7 to 13. CreateDESKey takes at most 7
                // characters, so a 20-character password uses only characters 0 to 13.
                tdes.Key = CreateDESKey ( password, 7 );
                using (ICryptoTransform cryptTransform = tdes.CreateEncryptor ()) {
                    cryptTransform.TransformBlock ( StandardBytes, 0, 8, key, 8 );
                }

            }
            return key;
        }

        /// <summary>
        /// Encrypts the first 8 bytes of data under keys built from key bytes 0 to 6, 7 to 13 and
        /// 14 to 20, and writes the outputs at offsets 0, 8 and 16. The key needs at least 21 bytes
        /// and the data at least 8.
        /// </summary>
        internal static byte[] DES ( byte[] key, byte[] data )
        {
            //fill in the final 21 bytes accordingly, as it uses all 21
            var final = new byte[24];

            //setup TDES
            DES tdes = System.Security.Cryptography.DES.Create ();
            // ECB encrypts each 8-byte block on its own, with no IV or chaining.
            tdes.Mode = CipherMode.ECB;

            //encrypt with TDES
            tdes.Key = CreateDESKey ( key, 0 );
            // A new encryptor is created after each key change so that it uses the key just set.
            tdes.CreateEncryptor ().TransformBlock ( data, 0, 8, final, 0 );

            tdes.Key = CreateDESKey ( key, 7 );
            tdes.CreateEncryptor ().TransformBlock ( data, 0, 8, final, 8 );

            tdes.Key = CreateDESKey ( key, 14 );
            tdes.CreateEncryptor ().TransformBlock ( data, 0, 8, final, 16 );

            return final;
        }

        /// <summary>
        /// Spreads 56 input bits over 8 output bytes, so the top seven bits of each output byte
        /// hold the next 7 input bits, and DES ignores each byte's low bit as parity. For example,
        /// the top seven bits of output byte 1 are the last bit of input byte 0 and the first six
        /// bits of input byte 1.
        /// </summary>
        static byte[] CreateDESKey ( byte[] keyBytes, int offset )
        {
            return new[] {
                keyBytes[offset],
                ( byte ) ((keyBytes[offset] << 7) | (keyBytes [offset + 1] >> 1)),
                ( byte ) ((keyBytes[offset + 1] << 6) | (keyBytes [offset + 2] >> 2)),
                ( byte ) ((keyBytes[offset + 2] << 5) | (keyBytes [offset + 3] >> 3)),
                ( byte ) ((keyBytes[offset + 3] << 4) | (keyBytes [offset + 4] >> 4)),
                ( byte ) ((keyBytes[offset + 4] << 3) | (keyBytes [offset + 5] >> 5)),
                ( byte ) ((keyBytes[offset + 5] << 2) | (keyBytes [offset + 6] >> 6)),
                ( byte ) (keyBytes[offset + 6] << 1)
            };
        }

        /// <summary>
        /// Upper-cases the password with the current culture, so results depend on that culture. It
        /// then ASCII-encodes up to 7 characters from offset into a zeroed 7-byte buffer, which
        /// zero-pads short pieces; for example, "abc" gives A, B, C and four zeros.
        /// </summary>
        byte[] CreateDESKey ( string password, int offset )
        {
            var keyBytes = new byte[7];
            int length = Math.Min ( password.Length - offset, 7 );
            Encoding.ASCII.GetBytes ( password.ToUpper ( CultureInfo.CurrentCulture ), offset, length, keyBytes, 0 );
            return CreateDESKey ( keyBytes, 0 );
        }
    }
}
