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
    }
}
