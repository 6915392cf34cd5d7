namespace Limilabs.Mail
{
    internal static class TextNormalizer
    {
        /// <summary>
        /// Decoded body text with a leading byte order mark removed and its line breaks written
        /// as CRLF, whatever the sender used.
        /// </summary>
        public static string Normalize(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            text = text.TrimStart('\uFEFF');
            return text.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", "\r\n");
        }
    }
}
