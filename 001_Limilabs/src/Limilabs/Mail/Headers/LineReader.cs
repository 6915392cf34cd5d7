/*
 * Splits text into lines without their line breaks.
 */
using System.Collections.Generic;

namespace Limilabs.Mail.Headers
{
    internal static class LineReader
    {
        /// <summary>
        /// Splits at CRLF, LF or CR; null gives no lines.
        /// </summary>
        public static List<string> ReadLines(string text)
        {
            var lines = new List<string>();
            if (text == null)
                return lines;

            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] != '\r' && text[i] != '\n')
                    continue;
                lines.Add(text.Substring(start, i - start));
                // CRLF counts as one break. Without this skip, "a\r\nb" would give "a", "", "b"
                // instead of "a", "b".
                if (text[i] == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    i++;
                start = i + 1;
            }
            // A trailing break adds no empty last line: "a\n" gives ["a"], and "" gives an empty
            // list.
            if (start < text.Length)
                lines.Add(text.Substring(start));
            return lines;
        }
    }
}
