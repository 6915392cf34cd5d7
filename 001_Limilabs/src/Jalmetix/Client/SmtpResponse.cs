/*
 * Reads one SMTP reply, which may span several lines, and splits each line into its three-digit
 * code and its text. ParseResult reads lines until one has a space after the code, and Parse then
 * fills Lines with the texts and leaves Code set from the last line read. IsPositive, Message and
 * ToString read those results.
 */
using System.CodeDom;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Mime;

namespace Limilabs.Client.SMTP
{
    public class SmtpResponse
    {
        #region constructors

        internal SmtpResponse()
        {
            Lines = new List<string>();
        }

        #endregion

        #region public properties

        private int code;

        public int Code
        {
            get { return code; }
            private set { code = value; }
        }
        private List<string> _lines;

        public List<string> Lines
        {
            get { return _lines; }
            private set { _lines = value; }
        }

        #endregion

        #region audit methods

        /// <summary>
        /// A line is final when its fourth character is a space, as in "250 OK"; "250-SIZE"
        /// continues the reply, and a bare "250" of length 3 does not end it.
        /// </summary>
        private static bool IsLastLine(string line)
        {
            return line.Length > 3 && line[3] == ' ';
        }

        /// <summary>
        /// Code is overwritten on each line, so "250-a" followed by "250 b" leaves Code 250 from
        /// the final line; an empty list leaves Code 0 and Lines empty.
        /// </summary>
        private void Parse(List<string> lines)
        {
            if (lines.Count == 0)
            {
                Code = 0;
                return;
            }

            foreach (var currentLine in lines)
            {
                var lineInfo = ParseLine(currentLine);
                Code = lineInfo.Code;
                Lines.Add(lineInfo.Text);
            }
        }

        /// <summary>
        /// Any line that is not a code followed by a space or hyphen becomes code 0 with the whole
        /// line as text. For example, "OK" is too short and "abcd" fails the prefix check, so both
        /// give (0, line).
        /// </summary>
        internal static SmtpLineInfo ParseLine(string line)
        {
            if (IsEmpty(line))
                return NotResponse(line);

            if(TooShort(line))
                return NotResponse(line);

            if (ThereIsNoPrefix(line))
                return NotResponse(line);

            return ToSmtpLine(line);
        }

        private static bool IsEmpty(string line)
        {
            return string.IsNullOrEmpty(line);
        }

        private static bool TooShort(string line)
        {
            return line.Length < 4;
        }

        private static bool ThereIsNoPrefix(string line)
        {
            return line[3] != ' ' && line[3] != '-';
        }

        private static SmtpLineInfo ToSmtpLine(string line)
        {
            try
            {
                // "250 OK" gives code 250 and text "OK"; a non-numeric start such as "ab1 x" makes
                // int.Parse throw, and the line comes back with code 0.
                var code = int.Parse(line.Substring(0, 3), CultureInfo.InvariantCulture);
                return new SmtpLineInfo(code, line.Substring(4));
            }
            catch
            {
                return NotResponse(line);
            }
        }

        private static SmtpLineInfo NotResponse(string line)
        {
            return new SmtpLineInfo(0, line);
        }

        #endregion

        internal sealed class SmtpLineInfo
        {
            public SmtpLineInfo(int code, string text)
            {
                this.Code = code;
                this.Text = text;
            }

            public int Code { get; private set; }

            public string Text { get; private set; }
        }
        internal void ParseResult(TextReader reader)
        {
            var parser = new PesimisticTextReader(reader);
            var result = new List<string>();
            string line;
            do
            {
                line = parser.ReadLine();
                result.Add(line);
            } while (!IsLastLine(line));

            this.Parse(result);
        }

        public bool IsPositive
        {
            // Both 2xx completions and 3xx intermediate replies, such as 354 after DATA, count as
            // positive; the 0 given to an unparsed reply does not.
            get { return (Code >= 200 && Code < 400); }
        }

        public string Message
        {
            // Only the first line's text; multi-line replies need Lines or ToText.
            get { return Lines.Count == 0 ? string.Empty : Lines[0]; }
        }

        #region ToString()

        public override string ToString()
        {
            return ToText();
        }

        internal string ToText()
        {
            return string.Join(Defaults.defaultNewLine, Lines.ToArray());
        }

        #endregion
    }
}
