using System.Collections.Generic;

namespace Limilabs.Mail
{
    /// <summary>
    /// Cuts a multipart body into its parts (RFC 2046): a part starts after a line "--boundary"
    /// and ends before the line break that precedes the next one; "--boundary--" closes the body.
    /// Text before the first boundary and after the closing one is not a part. A body whose
    /// closing boundary is missing ends its last part at the end of the text.
    /// </summary>
    internal class BoundaryStringParser
    {
        private readonly List<MailString> _rawParts = new List<MailString>();

        public BoundaryStringParser(MailString body, string boundary)
        {
            Parse(body.GetPart(), "--" + boundary);
        }

        public List<MailString> RawParts
        {
            get { return _rawParts; }
        }

        private void Parse(string text, string delimiter)
        {
            int start = -1;
            int position = 0;
            while (true)
            {
                int index = FindDelimiter(text, delimiter, position);
                if (index == -1)
                {
                    if (start != -1)
                        _rawParts.Add(new MailString(text, start));
                    return;
                }
                if (start != -1)
                    _rawParts.Add(new MailString(text, start, System.Math.Max(0, LineBreakBefore(text, index) - start)));

                int after = index + delimiter.Length;
                if (after + 1 < text.Length && text[after] == '-' && text[after + 1] == '-')
                    return;
                start = SkipLine(text, after);
                position = start;
            }
        }

        /// <summary>
        /// Finds the delimiter at the start of a line.
        /// </summary>
        private static int FindDelimiter(string text, string delimiter, int start)
        {
            while (start <= text.Length)
            {
                int index = text.IndexOf(delimiter, start, System.StringComparison.Ordinal);
                if (index == -1)
                    return -1;
                if (index == 0 || text[index - 1] == '\n' || text[index - 1] == '\r')
                    return index;
                start = index + 1;
            }
            return -1;
        }

        /// <summary>
        /// The line break before the delimiter belongs to it, not to the part.
        /// </summary>
        private static int LineBreakBefore(string text, int index)
        {
            if (index > 0 && text[index - 1] == '\n')
                index--;
            if (index > 0 && text[index - 1] == '\r')
                index--;
            return index;
        }

        /// <summary>
        /// Skips the rest of the delimiter line (transport padding) and its line break.
        /// </summary>
        private static int SkipLine(string text, int index)
        {
            while (index < text.Length && text[index] != '\r' && text[index] != '\n')
                index++;
            if (index < text.Length && text[index] == '\r')
                index++;
            if (index < text.Length && text[index] == '\n')
                index++;
            return index;
        }
    }
}
