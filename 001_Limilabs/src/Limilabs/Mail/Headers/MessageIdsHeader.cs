/*
 * Holds a list of message identifiers. Parsing takes them from the angle brackets in the first
 * value line, and rendering writes them back folded. Every change to the list raises the header's
 * Changed event through ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// A list of message identifiers, such as References: held without angle brackets, written
    /// as "&lt;a&gt; &lt;b&gt;" folded one identifier a line.
    /// </summary>
    [Serializable]
    internal class MessageIdsHeader : HeaderBase
    {
        /// <summary>
        /// Captures the text inside each pair of brackets, and anything outside the brackets is
        /// dropped: "&lt;a@b&gt; x &lt;c@d&gt;" gives "a@b" and "c@d".
        /// </summary>
        private static readonly Regex _id = new Regex(@"<([^<>]*)>");

        private ObservableList<string> _value = new ObservableList<string>();

        public MessageIdsHeader(string header) : base(header)
        {
            _value.Changed += ValueChanged;
        }

        public IList<string> Value
        {
            get { return _value; }
        }

        public override void ParseHeaderValue(List<string> values)
        {
            // The list is replaced, not cleared, so ValueChanged is subscribed again below.
            _value = new ObservableList<string>();
            // Only the first value line is read, and with no lines the list stays empty.
            if (values.Count > 0)
            {
                foreach (Match match in _id.Matches(values[0]))
                    _value.Add(match.Groups[1].Value);
            }
            _value.Changed += ValueChanged;
        }

        public override List<string> GetHeaderValue()
        {
            if (_value.Count == 0)
                return new List<string>();
            // ["a", "b"] becomes "<a>\r\n\t<b>", and an empty list gives no lines at all.
            return new List<string> { "<" + string.Join(">\r\n\t<", new List<string>(_value).ToArray()) + ">" };
        }

        private void ValueChanged(object sender, EventArgs e)
        {
            OnChanged();
        }
    }
}
