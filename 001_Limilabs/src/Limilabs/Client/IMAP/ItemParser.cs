using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Reads the parts of a reply line's data (atoms, strings, lists).
    /// </summary>
    internal class ItemParser
    {
        private readonly ResponseLine _line;

        public ItemParser(ResponseLine line)
        {
            _line = line;
        }

        public List<TokenPart> Parse()
        {
            return TokenPart.ParseList(_line.ToString());
        }
    }
}
