/*
 * Shared Encoding instances for reading and writing text.
 */
using System.Text;

namespace Limilabs.Mail
{
    internal static class Encodings
    {
        public static readonly Encoding Ascii = Encoding.ASCII;

        /// <summary>
        /// Code page 28591 is ISO-8859-1.
        /// </summary>
        public static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        public static readonly Encoding Unicode = Encoding.Unicode;

        /// <summary>
        /// Encoding.Default depends on the runtime and system.
        /// </summary>
        public static readonly Encoding Default = Encoding.Default;

        public static Encoding Utf8WithoutBom()
        {
            // Each call makes a new instance that writes no byte order mark.
            return new UTF8Encoding(false);
        }

        public static readonly Encoding Utf8 = Encoding.UTF8;
    }
}
