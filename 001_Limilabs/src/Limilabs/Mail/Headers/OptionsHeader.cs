/*
 * Header whose value is a typed main value plus named parameters held in a ParameterCollection.
 * Parsing hands the raw string to the collection and converts its main value with the subclass's
 * Parse. Rendering writes the typed value back into the collection and renders it as one string.
 */
using System;
using System.Reflection;

namespace Limilabs.Mail.Headers
{
    [Serializable]
    abstract class OptionsHeader<T> : HeaderBase where T : class
    {
        T _value;

        [Obfuscation(Feature = "renaming")]
        public T Value
        {
            get { return this._value; }
            set
            {
                // Changed is raised on every assignment, even when the new value equals the old
                // one.
                _value = value;
                OnChanged();
            }
        }

        [Obfuscation(Feature = "renaming")]
        public string this[string optionsKey]
        {
            get { return Options[optionsKey]; }
            set
            {
                // The parameter is stored first, then Changed and OnOptionsChanged are raised in
                // that order, so both handlers see the updated collection.
                Options[optionsKey] = value;
                OnChanged();
                OnOptionsChanged();
            }
        }

        /// <summary>
        /// Holds both the parameters and the raw main value (Options.Value), which Parse and Render
        /// convert to and from T.
        /// </summary>
        protected readonly ParameterCollection Options = new ParameterCollection();
        protected abstract T Parse(string value);

        protected OptionsHeader(string key) : base(key)
        {
        }

        public override void ParseHeaderValue(System.Collections.Generic.List<string> values)
        {
            // An empty list resets the header. Fields are written directly, so no Changed event is
            // raised.
            if (values.Count == 0)
            {
                Options.Clear();
                _value = null;
                return;
            }
            // Only the first raw value is used; any further values are ignored.
            Options.Parse(values[0]);
            // A missing main value leaves the typed value null instead of calling Parse with null.
            _value = Options.Value == null ? null : Parse(Options.Value);
        }

        public override System.Collections.Generic.List<string> GetHeaderValue()
        {
            // A null value renders as an empty list, so the header produces no line at all.
            if (_value == null)
                return new System.Collections.Generic.List<string>();

            // Rendering overwrites Options.Value with the current typed value, so the collection
            // always matches Value after this call.
            Options.Value = Render();
            return new System.Collections.Generic.List<string> { Options.Render() };
        }

        protected virtual string Render()
        {
            return this._value.ToString();
        }
    }
}
