using System.Collections.Generic;

namespace Limilabs.Mail.Apple
{
    /// <summary>
    /// An AppleSingle (or AppleDouble header) file as AppleSingleParser reads it: its magic
    /// number, version and entries.
    /// </summary>
    internal class AppleSingle
    {
        private readonly List<Entry> _entries = new List<Entry>();

        public MagicNumber MagicNumber { get; set; }

        public int Version { get; set; }

        public List<Entry> Entries
        {
            get { return _entries; }
        }
    }
}
