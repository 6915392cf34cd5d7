namespace Limilabs.Mail.Headers
{
    internal static class HeaderTools
    {
        /// <summary>
        /// The key under which a header name is found, as HeaderField.Key gives it.
        /// </summary>
        public static string ParseHeaderKey(string header)
        {
            return HeaderField.NormalizeKey(header);
        }
    }
}
