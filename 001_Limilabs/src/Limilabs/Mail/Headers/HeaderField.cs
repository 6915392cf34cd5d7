using System;
using System.Text;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// One raw header line: its name as written and its unfolded value.
    /// </summary>
    [Serializable]
    public class HeaderField
    {
        public HeaderField(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }

        /// <summary>
        /// The name, trimmed and lower-cased, under which the collection finds the field.
        /// </summary>
        public string Key
        {
            get { return NormalizeKey(Name); }
        }

        /// <summary>
        /// A field is valid when it has a name.
        /// </summary>
        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(Key); }
        }

        /// <summary>
        /// A user-defined field, named with the "X-" prefix.
        /// </summary>
        internal bool IsCustomExtendedHeader
        {
            get { return Key.StartsWith("x-", StringComparison.Ordinal); }
        }

        public static string NormalizeKey(string name)
        {
            return name.Trim().ToLowerInvariant();
        }

        /// <summary>
        /// The value without the leading space after the colon and without trailing whitespace.
        /// </summary>
        public string GetValue()
        {
            return Value.Trim();
        }

        /// <summary>
        /// Parses "Name: value"; a line without a colon is a field with that name and no value.
        /// </summary>
        public static HeaderField Parse(string line)
        {
            int colon = line.IndexOf(':');
            if (colon < 0)
                return new HeaderField(line, string.Empty);
            return new HeaderField(line.Substring(0, colon), line.Substring(colon + 1));
        }

        public HeaderField Clone()
        {
            return new HeaderField(Name, Value);
        }

        public void WriteTo(StringBuilder builder)
        {
            builder.Append(Name);
            builder.Append(':');
            if (!Value.StartsWith(" ") && !Value.StartsWith("\t"))
                builder.Append(' ');
            builder.Append(Value);
            builder.Append("\r\n");
        }

        public override string ToString()
        {
            return Name + ": " + GetValue();
        }
    }
}
