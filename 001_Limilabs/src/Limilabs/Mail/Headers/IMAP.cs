/*
 * Keeps the X-IMAP header values as a list of ReceivedEntry items. Each raw value is parsed by
 * ReceivedEntry.ParseString, and rendering calls each entry's GenerateString with the header name.
 * The list's Changed event raises OnChanged.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    internal class IMAP : HeaderValue
    {
        private BindingList<ReceivedEntry> _entries;
        public IList<ReceivedEntry> Entries { get {return _entries;} }

        public IMAP() : base("X-IMAP")
        {
            _entries = new BindingList<ReceivedEntry>();
            _entries.Changed += EntriesChanged;
        }
        public override void ParseHeaderValue(List<string> values)
        {
            // Parsing replaces the list, so the Changed handler is attached again. Without it,
            // later edits would not raise OnChanged.
            _entries = new BindingList<ReceivedEntry>(values.ConvertAll(
                x => ReceivedEntry.ParseString(x)));
            _entries.Changed += EntriesChanged;
        }
        public override List<string> GetHeaderValue()
        {
            return _entries.ConvertAll(GenerateString);
        }
        private void EntriesChanged(object sender, EventArgs e)
        {
            OnChanged();
        }
        private string GenerateString(ReceivedEntry entry)
        {
            return entry.GenerateString(Name);
        }
    }
}
