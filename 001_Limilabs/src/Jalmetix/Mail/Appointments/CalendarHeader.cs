using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// One iCalendar content line, NAME;PARAM=value:value (RFC 5545 section 3.1). Parses a single
    /// unfolded line and renders it back, escaping text values and folding long lines.
    /// </summary>
    [Serializable]
    public class CalendarHeader
    {
        /// <summary>
        /// Properties of the TEXT value type, whose commas, semicolons, backslashes and line breaks
        /// are escaped in the calendar text.
        /// </summary>
        static readonly List<string> textProperties = new List<string>
        {
            Constants.UID, Constants.SUMMARY, Constants.DESCRIPTION, Constants.LOCATION,
            "COMMENT", "CONTACT", Constants.TZNAME
        };

        /// <summary>
        /// A line is at most 75 octets long, not counting the line break (RFC 5545 section 3.1).
        /// </summary>
        const int MaxLineOctets = 75;

        readonly string key;
        string value;
        readonly NameValueCollection parameters = new NameValueCollection();
        readonly NameValueCollection valueParameters = new NameValueCollection();
        bool renderValueParameters;

        public CalendarHeader(string key)
            : this(key, null)
        {
        }

        public CalendarHeader(string key, string value)
        {
            this.key = key;
            this.value = value;
        }

        /// <summary>
        /// Property name, in upper case when parsed.
        /// </summary>
        public string Key
        {
            get { return key; }
        }

        /// <summary>
        /// The unescaped value. After RenderValueParameters it is built from ValueParameters.
        /// </summary>
        public string Value
        {
            get { return renderValueParameters ? JoinValueParameters() : value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Property parameters, in the order they are written. Names are matched ignoring case.
        /// </summary>
        public NameValueCollection Parameters
        {
            get { return parameters; }
        }

        /// <summary>
        /// NAME=value parts of a structured value such as a recurrence rule; used once
        /// RenderValueParameters was called.
        /// </summary>
        public NameValueCollection ValueParameters
        {
            get { return valueParameters; }
        }

        /// <summary>
        /// Makes the value be written from ValueParameters as NAME=value parts joined by ';'.
        /// </summary>
        public void RenderValueParameters()
        {
            renderValueParameters = true;
        }

        /// <summary>
        /// Returns the raw parameter value (quotes kept), or null when the parameter is absent.
        /// </summary>
        public string GetParameter(string name)
        {
            return parameters[name];
        }

        /// <summary>
        /// Returns one NAME=value part of a structured value, such as FREQ of "FREQ=DAILY;COUNT=5",
        /// or null when the part is absent. Names are matched ignoring case.
        /// </summary>
        public string GetValueParameter(string name)
        {
            string v = Value;
            if (v == null)
                return null;
            foreach (string part in v.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq <= 0)
                    continue;
                if (string.Equals(part.Substring(0, eq).Trim(), name, StringComparison.OrdinalIgnoreCase))
                    return part.Substring(eq + 1).Trim();
            }
            return null;
        }

        string JoinValueParameters()
        {
            List<string> parts = new List<string>();
            foreach (string name in valueParameters.AllKeys)
                parts.Add(name + "=" + valueParameters[name]);
            return string.Join(";", parts.ToArray());
        }

        /// <summary>
        /// Renders the unfolded content line, or null when the value is null: such a property is
        /// left out of the calendar.
        /// </summary>
        internal string Render()
        {
            string v = Value;
            if (v == null)
                return null;

            StringBuilder sb = new StringBuilder(key);
            foreach (string name in parameters.AllKeys)
            {
                string p = parameters[name];
                if (p == null)
                    continue;
                sb.Append(';').Append(name).Append('=').Append(QuoteParameter(p));
            }
            sb.Append(':');
            sb.Append(IsText(key) ? EscapeText(v) : v);
            return sb.ToString();
        }

        /// <summary>
        /// Parses one unfolded content line. Returns null for a line that has no name or no colon.
        /// </summary>
        internal static CalendarHeader Parse(string line)
        {
            if (line == null)
                return null;

            int colon = FindUnquoted(line, ':', 0);
            if (colon <= 0)
                return null;

            string head = line.Substring(0, colon);
            string rawValue = line.Substring(colon + 1);

            int semicolon = FindUnquoted(head, ';', 0);
            string name = (semicolon < 0 ? head : head.Substring(0, semicolon)).Trim().ToUpperInvariant();
            if (name.Length == 0)
                return null;

            CalendarHeader header = new CalendarHeader(name, IsText(name) ? UnescapeText(rawValue) : rawValue);

            while (semicolon >= 0)
            {
                int next = FindUnquoted(head, ';', semicolon + 1);
                string parameter = next < 0 ? head.Substring(semicolon + 1) : head.Substring(semicolon + 1, next - semicolon - 1);
                int eq = parameter.IndexOf('=');
                if (eq > 0)
                    header.Parameters[parameter.Substring(0, eq).Trim().ToUpperInvariant()] = parameter.Substring(eq + 1);
                else if (parameter.Trim().Length > 0)
                    header.Parameters[parameter.Trim().ToUpperInvariant()] = string.Empty;
                semicolon = next;
            }
            return header;
        }

        /// <summary>
        /// Splits a content line into lines of at most 75 octets, each continuation line starting
        /// with a space. A character is never split across lines.
        /// </summary>
        internal static string Fold(string line)
        {
            StringBuilder sb = new StringBuilder();
            int octets = 0;
            for (int i = 0; i < line.Length; i++)
            {
                int length = char.IsHighSurrogate(line[i]) && i + 1 < line.Length ? 2 : 1;
                int charOctets = Encoding.UTF8.GetByteCount(line.ToCharArray(i, length));
                if (octets + charOctets > MaxLineOctets)
                {
                    sb.Append("\r\n ");
                    octets = 1;
                }
                sb.Append(line, i, length);
                octets += charOctets;
                i += length - 1;
            }
            return sb.ToString();
        }

        static bool IsText(string name)
        {
            return textProperties.Contains(name);
        }

        /// <summary>
        /// Parameter values that hold ':', ';' or ',' must be quoted; values already quoted are
        /// written as they are.
        /// </summary>
        static string QuoteParameter(string p)
        {
            if (p.Length >= 2 && p.StartsWith("\"") && p.EndsWith("\""))
                return p;
            if (p.IndexOfAny(new char[] { ':', ';', ',' }) >= 0)
                return "\"" + p.Replace("\"", "'") + "\"";
            return p;
        }

        static int FindUnquoted(string s, char c, int start)
        {
            bool quoted = false;
            for (int i = start; i < s.Length; i++)
            {
                if (s[i] == '"')
                    quoted = !quoted;
                else if (s[i] == c && !quoted)
                    return i;
            }
            return -1;
        }

        static string EscapeText(string text)
        {
            return text
                .Replace("\\", "\\\\")
                .Replace(";", "\\;")
                .Replace(",", "\\,")
                .Replace("\r\n", "\\n")
                .Replace("\r", "\\n")
                .Replace("\n", "\\n");
        }

        static string UnescapeText(string text)
        {
            if (text.IndexOf('\\') < 0)
                return text;

            StringBuilder sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    char n = text[++i];
                    if (n == 'n' || n == 'N')
                        sb.Append("\r\n");
                    else
                        sb.Append(n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
