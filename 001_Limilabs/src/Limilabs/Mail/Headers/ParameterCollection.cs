/*
 * Holds a header's main value and its name/value parameters, which keep their order and are
 * matched without regard to case. Parse fills both from raw text, splitting at semicolons outside
 * quotes and unquoting the values; Render writes them back, quoting where needed and putting each
 * parameter on a folded line. GetExtendedValue reads RFC 2231 forms through the indexer,
 * collecting percent-decoded bytes and turning them into text with the declared charset. Clear
 * resets the value and the parameters, and Parse calls it first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// A header value with parameters, such as "text/plain; charset=utf-8" (RFC 2045). Parameter
    /// names are case-insensitive and keep their order; setting one to null removes it.
    /// </summary>
    [Serializable]
    public class ParameterCollection
    {
        /// <summary>
        /// A list rather than a dictionary, so Render writes parameters in the order they were
        /// added; each key keeps its first spelling.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _parameters = new List<KeyValuePair<string, string>>();

        public string Value { get; set; }

        public string this[string key]
        {
            get
            {
                int index = IndexOf(key);
                return index == -1 ? null : _parameters[index].Value;
            }
            set
            {
                // Null removes the key. An existing key keeps its first spelling, so setting
                // "CHARSET" on a stored "charset" only changes the value.
                int index = IndexOf(key);
                if (value == null)
                {
                    if (index != -1)
                        _parameters.RemoveAt(index);
                }
                else if (index == -1)
                    _parameters.Add(new KeyValuePair<string, string>(key, value));
                else
                    _parameters[index] = new KeyValuePair<string, string>(_parameters[index].Key, value);
            }
        }

        private int IndexOf(string key)
        {
            // A linear scan with OrdinalIgnoreCase, so "Charset" and "charset" find the same
            // entry.
            return _parameters.FindIndex(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        public void Clear()
        {
            _parameters.Clear();
            Value = null;
        }

        /// <summary>
        /// Splits at semicolons outside quotes: the first part is the value, the others are
        /// name=value pairs whose quotes and backslash escapes are removed.
        /// </summary>
        public void Parse(string text)
        {
            Clear();
            List<string> parts = Split(text ?? string.Empty);
            // Split always returns at least one part, even for empty text, so parts[0] exists; a
            // blank value is stored as null.
            Value = parts[0].Trim();
            if (Value.Length == 0)
                Value = null;
            for (int i = 1; i < parts.Count; i++)
            {
                string part = parts[i];
                int eq = part.IndexOf('=');
                // Skips parts with no '=' or an empty name, such as "flag" or "=x".
                if (eq <= 0)
                    continue;
                string key = part.Substring(0, eq).Trim();
                string value = Unquote(part.Substring(eq + 1).Trim());
                // Repeated names keep the first value: "a=1; a=2" gives a=1.
                if (IndexOf(key) == -1)
                    _parameters.Add(new KeyValuePair<string, string>(key, value));
            }
        }

        private static List<string> Split(string text)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                // Inside quotes, a backslash and the next character are copied together, so an
                // escaped quote cannot end the quoted run and an escaped ';' does not split.
                if (c == '\\' && quoted && i + 1 < text.Length)
                {
                    current.Append(c).Append(text[++i]);
                    continue;
                }
                // The quote characters stay in the part; Unquote removes them later.
                if (c == '"')
                    quoted = !quoted;
                if (c == ';' && !quoted)
                {
                    parts.Add(current.ToString());
                    current.Length = 0;
                    continue;
                }
                current.Append(c);
            }
            // The last part is always added, so "text/plain;" gives an empty second part, which
            // the '=' check drops.
            parts.Add(current.ToString());
            return parts;
        }

        private static string Unquote(string value)
        {
            // Only a value wrapped in double quotes is unescaped; any other value is returned as
            // it is.
            if (value.Length < 2 || value[0] != '"' || value[value.Length - 1] != '"')
                return value;
            var sb = new StringBuilder();
            for (int i = 1; i < value.Length - 1; i++)
            {
                // Drops the backslash and keeps the next character; a backslash just before the
                // closing quote has no next character and is kept.
                if (value[i] == '\\' && i + 1 < value.Length - 1)
                    i++;
                sb.Append(value[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads an RFC 2231 parameter given as "name*": either one "name*=charset''text" or the
        /// continuations "name*0*", "name*1" ...; percent escapes are decoded in the charset.
        /// Null when there is none.
        /// </summary>
        public string GetExtendedValue(string extendedKey)
        {
            // All trailing stars are removed, so "filename*" and "filename" both read "filename*",
            // "filename*0*", "filename*1" and so on.
            string name = extendedKey.TrimEnd('*');
            string single = this[name + "*"];
            if (single != null)
                return DecodeExtended(single, true);

            var text = new StringBuilder();
            var bytes = new List<byte>();
            Encoding encoding = null;
            for (int i = 0; ; i++)
            {
                // Sections are read from 0 upward and reading stops at the first missing number,
                // so with a gap the later sections are ignored.
                string encoded = this[name + "*" + i + "*"];
                string plain = this[name + "*" + i];
                if (encoded == null && plain == null)
                    break;
                if (encoded != null)
                {
                    // Only section 0 carries charset'language'. Without two quotes the whole
                    // section is decoded and the encoding stays null, which means ASCII.
                    if (i == 0)
                    {
                        int first = encoded.IndexOf('\'');
                        int second = first == -1 ? -1 : encoded.IndexOf('\'', first + 1);
                        if (second != -1)
                        {
                            encoding = GetEncoding(encoded.Substring(0, first));
                            encoded = encoded.Substring(second + 1);
                        }
                    }
                    AppendPercentDecoded(bytes, encoded);
                }
                else
                {
                    // Pending encoded bytes are decoded before a plain section is appended, so the
                    // sections keep their order.
                    Flush(text, bytes, encoding);
                    text.Append(plain);
                }
            }
            Flush(text, bytes, encoding);
            // No sections at all gives null, not an empty string.
            return text.Length == 0 ? null : text.ToString();
        }

        private static string DecodeExtended(string value, bool hasCharset)
        {
            Encoding encoding = null;
            if (hasCharset)
            {
                int first = value.IndexOf('\'');
                int second = first == -1 ? -1 : value.IndexOf('\'', first + 1);
                if (second != -1)
                {
                    encoding = GetEncoding(value.Substring(0, first));
                    value = value.Substring(second + 1);
                }
            }
            var bytes = new List<byte>();
            AppendPercentDecoded(bytes, value);
            var text = new StringBuilder();
            Flush(text, bytes, encoding);
            return text.ToString();
        }

        private static void Flush(StringBuilder text, List<byte> bytes, Encoding encoding)
        {
            if (bytes.Count == 0)
                return;
            // Without a declared charset the bytes are read as ASCII.
            text.Append((encoding ?? Encoding.ASCII).GetString(bytes.ToArray()));
            bytes.Clear();
        }

        private static void AppendPercentDecoded(List<byte> bytes, string value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                byte b;
                // Three characters must remain: "%2F" gives byte 0x2F. A '%' followed by non-hex
                // text, or too near the end, is kept as a literal byte.
                if (value[i] == '%' && i + 2 < value.Length
                    && byte.TryParse(value.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
                {
                    bytes.Add(b);
                    i += 2;
                }
                else
                    bytes.Add((byte)value[i]);
            }
        }

        private static Encoding GetEncoding(string charset)
        {
            try
            {
                // An empty charset, or a name the platform rejects with ArgumentException, falls
                // back to ASCII.
                return string.IsNullOrEmpty(charset) ? Encoding.ASCII : Encoding.GetEncoding(charset);
            }
            catch (ArgumentException)
            {
                return Encoding.ASCII;
            }
        }

        /// <summary>
        /// The value, then each parameter on its own folded line; values with spaces or special
        /// characters are quoted.
        /// </summary>
        public string Render()
        {
            // A null Value gives an empty start, so the output then begins with ";".
            var sb = new StringBuilder(Value);
            foreach (var parameter in _parameters)
            {
                sb.Append(";\r\n\t");
                sb.Append(parameter.Key);
                sb.Append('=');
                sb.Append(Quote(parameter.Value));
            }
            return sb.ToString();
        }

        private static string Quote(string value)
        {
            // A value stays bare only when it is non-empty and has no space, tab or special
            // character; "a b" becomes "\"a b\"", and "" becomes a pair of quotes.
            if (value.Length > 0 && value.IndexOfAny(" \t()<>@,;:\\\"/[]?=".ToCharArray()) == -1)
                return value;
            // Backslashes are doubled before quotes are escaped; in the reverse order the
            // backslashes added for the quotes would be doubled too.
            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
