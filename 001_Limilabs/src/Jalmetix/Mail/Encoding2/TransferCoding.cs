using System;
using System.Text;

namespace Limilabs.Mail.Encoding2
{
    /// <summary>
    /// A content transfer encoding (Base64, quoted-printable) for bodies and encoded words.
    /// </summary>
    internal abstract class TransferCoding
    {
        /// <summary>
        /// Set by quoted-printable in encoded words (RFC 2047 "Q"), where '_' stands for a space.
        /// </summary>
        protected bool underscoreIsSpace;

        public abstract string EncodeBytes(byte[] bytes);

        public abstract byte[] DecodeFromString(string text);

        /// <summary>
        /// Decodes the data and reads the bytes in the named charset.
        /// </summary>
        public abstract string Decode(string data, string encoding);

        /// <summary>
        /// The charset of that name; an unknown name falls back to UTF-8.
        /// </summary>
        protected static Encoding GetEncoding(string name)
        {
            try
            {
                return Encoding.GetEncoding(name);
            }
            catch (ArgumentException)
            {
                return Encoding.UTF8;
            }
        }
    }
}
