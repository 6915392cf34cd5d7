using System.Collections.Generic;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail
{
    /// <summary>
    /// The lines of a text, whatever its line breaks.
    /// </summary>
    internal class LineSplitter
    {
        private readonly string _text;

        public LineSplitter(string text)
        {
            _text = text;
        }

        public List<string> Lines()
        {
            return LineReader.ReadLines(_text);
        }
    }
}
