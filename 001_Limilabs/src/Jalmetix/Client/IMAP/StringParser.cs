using System;
using System.Text;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Reads a name the server sent in modified UTF-7 (RFC 3501 5.1.3: "&amp;" starts Base64 of
    /// UTF-16 with ',' for '/', "-" ends it, "&amp;-" is "&amp;"), e.g. "Entw&amp;APw-rfe" is
    /// "Entwürfe". Other text stays as it is.
    /// </summary>
    internal class StringParser
    {
        public string Parse(string text)
        {
            if (text == null || text.IndexOf('&') < 0)
                return text;

            var result = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                int end = text[i] == '&' ? text.IndexOf('-', i + 1) : -1;
                if (end < 0)
                {
                    result.Append(text[i]);
                    continue;
                }
                string base64 = text.Substring(i + 1, end - i - 1).Replace(',', '/');
                if (base64.Length == 0)
                    result.Append('&');
                else
                    result.Append(Encoding.BigEndianUnicode.GetString(Convert.FromBase64String(base64.PadRight((base64.Length + 3) / 4 * 4, '='))));
                i = end;
            }
            return result.ToString();
        }
    }
}
