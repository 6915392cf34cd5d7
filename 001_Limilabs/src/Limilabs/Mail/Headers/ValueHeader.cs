/*
 * Header with one typed value and no parameters. Only the first raw value is parsed through the
 * subclass's Parse, and output is either nothing or the single string from Render.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.Headers
{
    [Serializable]
    abstract class ValueHeader<T> : HeaderBase where T : class
    {
        T _value;

        protected abstract T Parse(string value);

        public T Value
        {
            get { return _value; }
            set
            {
                // Changed is raised on every assignment. ParseHeaderValue writes the field
                // directly and raises nothing.
                _value = value;
                OnChanged();
            }
        }

        protected ValueHeader(string header) : base(header)
        {
        }

        public override void ParseHeaderValue(List<string> values)
        {
            // An empty list gives null, since T is a reference type. Values after the first are
            // ignored.
            this._value = values.Count == 0 ? default(T) : Parse(values[0]);
        }

        public override List<string> GetHeaderValue()
        {
            // A null value yields an empty list, so the header produces no output line.
            if (this._value == null)
                return new List<string>();

            return new List<string> { Render() };
        }

        protected virtual string Render()
        {
            return this.Value.ToString();
        }
    }
}
