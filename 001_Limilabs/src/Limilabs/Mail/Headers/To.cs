/*
 * Keeps an address-list header as a list of strings. Parsing decodes encoded words in the first
 * raw value and splits it with EmailListParser. Rendering formats each entry with
 * EmailStringRenderer.RenderMailBox and joins the results on ','. Edits to the list raise
 * OnChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    internal class To : HeaderValue
    {
        private BindingList<string> _value;
        public IList<string> Value { get { return _value; } }

        public To(string header) : base(header)
        {
            _value = new BindingList<string>();
            _value.Changed += ValueChanged;
        }

        public override void ParseHeaderValue(List<string> values)
        {
            // Only values[0] is read, and further raw values are ignored.
            if (values.Count == 0)
                _value = new BindingList<string>();
            else
                _value = ParseList(values[0]);
            // Each parse creates a new list, so the handler is attached again to keep change
            // notification working.
            _value.Changed += ValueChanged;
        }

        public override List<string> GetHeaderValue()
        {
            return new HeaderListJoiner(',').Join(_value.ConvertAll(EmailStringRenderer.RenderMailBox));
        }

        internal static BindingList<String> ParseList(string value)
        {
            value = (new EncodedWordDecoder().Decode(value));
            BindingList<String> list = new BindingList<String>();
            if (String.IsNullOrEmpty(value))
                return list;

            var parser = new EmailListParser(value);

            string mail;
            // Loops until the parser returns null. Empty entries, such as the one between the
            // commas of ",,", are added as empty strings.
            while((mail = parser.ParseNextMail()) != null)
                list.Add(mail);

            return list;
        }

        private void ValueChanged(object sender, EventArgs e)
        {
            OnChanged();
        }
    }
}
