namespace Limilabs.Mail.Headers
{
    internal static class StringUtility
    {
        /// <summary>
        /// Trimmed and upper-cased, as names such as time zones are compared.
        /// </summary>
        public static string Normalize(string text)
        {
            return text.Trim().ToUpperInvariant();
        }
    }
}
