using System;

namespace Limilabs.Mail.Headers
{
    internal static class TextMatch
    {
        /// <summary>
        /// Whether the text starts with the prefix, ignoring case.
        /// </summary>
        public static bool StartsWith(string text, string prefix)
        {
            return text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }
    }
}
