using System;
using System.Text;

namespace Limilabs.Client
{
    internal static class StringExtensions
    {
        /// <summary>
        /// Base64 of the UTF-8 bytes, as SASL exchanges send them.
        /// </summary>
        public static string ToEncodedUTF8(this string value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
        }
    }
}
