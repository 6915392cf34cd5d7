/*
 * Base class for headers that hold an optional struct value. Parsing passes only the first raw
 * value to the subclass's Parse, and an empty list leaves the value null. Rendering gives no value
 * when it is unset, and otherwise one string from Render, which uses ToString by default.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.Headers
{
    [Serializable]
    internal abstract class NullableHeaderValue<T> : HeaderBase where T : struct
    {
        private T? _value;

        protected abstract T? Parse(string value);

        public T? Value
        {
            get { return _value; }
            // The setter raises OnChanged, while ParseHeaderValue assigns the field directly and
            // does not.
            set { _value = value; OnChanged(); }
        }

        protected NullableHeaderValue(string header) : base(header) { }

        public override void ParseHeaderValue(List<string> values)
        {
            _value = values.Count != 0 ? Parse(values[0]) : null;
        }

        public override List<string> GetHeaderValue()
        {
            if (!_value.HasValue)
                return new List<string>();

            return new List<string>() { Render() };
        }

        protected virtual string Render()
        {
            return Value.ToString();
        }
    }
}
