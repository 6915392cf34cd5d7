using System.Collections.Generic;

namespace Limilabs.Mail
{
    /// <summary>
    /// What UueParser found in a text: the uuencoded files, and the text without them (when
    /// the parser removes them).
    /// </summary>
    internal class UueParseResult
    {
        private readonly List<UueData> _items = new List<UueData>();

        public List<UueData> Items
        {
            get { return _items; }
        }

        public string Text { get; set; }
    }
}
