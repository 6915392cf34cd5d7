using System;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// A free-text header read and written through GetValue and SetValue; null removes it.
    /// </summary>
    [Serializable]
    internal class StringHeaderCollection : UniStructuredHeader
    {
        public StringHeaderCollection(string header) : base(header)
        {
        }

        public string GetValue()
        {
            return Value;
        }

        public void SetValue(string value)
        {
            Value = value;
        }
    }
}
