/*
 * Holds a date header as a nullable DateTime. Parsing keeps the first raw value that
 * HeaderDateParser can read, and rendering gives an empty list when no date is set.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    internal class Date : HeaderBase 
    {
        public Date(string header) : base(header) { }

        private DateTime? _value;
        public DateTime? Value
        {
            get { return _value; }
            set { _value = value; OnChanged(); }
        }

        public override void ParseHeaderValue(List<string> values)
        {
            // Values that fail to parse are skipped, and if every value fails the date stays null.
            // Parsing does not raise OnChanged, but the setter does.
            _value = null;
            foreach (var value in values)
            {
                _value = HeaderDateParser.Parse(value);
                if (_value != null)
                    return;
            }
        }

        public override List<string> GetHeaderValue()
        {
            if (_value == null)
                return new List<string>();

            return new List<string>() { HeaderDateParser.RenderHeaderDate(_value.Value) };
        }
    }
}
