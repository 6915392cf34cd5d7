/*
 * Splits an address list into single entries, one per ParseNextMail call. Commas end an entry only
 * outside angle brackets. Spaces, tabs and the brackets themselves are dropped, and all other
 * characters are kept. For example, "a <b@c>, d@e" yields "ab@c", then "d@e", then null.
 */
using System.Text;

namespace Limilabs.Mail.Headers
{
    internal class EmailListParser
    {
        private readonly CharReader _reader;
        /// <summary>
        /// Persists across calls, so a bracket left open swallows commas up to the end of the
        /// input.
        /// </summary>
        private bool _insideBrackets;
        private readonly StringBuilder _builder = new StringBuilder();

        public EmailListParser(string value)
        {
            _reader = new CharReader(value);
        }

        public string ParseNextMail()
        {
            _builder.Length = 0;

            while (_reader.Read())
            {
                // An empty entry, as in ",,", returns "" rather than null, so the caller's loop
                // goes on.
                if (!_insideBrackets && IsSeparator())
                    return _builder.ToString();

                if (IsWhiteSpace())
                    continue;

                if (IsOpeningBracket())
                    _insideBrackets = true;
                else if (IsClosingBracket())
                    _insideBrackets = false;
                else
                    _builder.Append(_reader.Current);
            }

            if (_builder.Length > 0)
                return _builder.ToString();

            // Null signals the end of the input, with no entry collected.
            return null;
        }

        private bool IsSeparator()
        {
            return _reader.Current == ',';
        }

        private bool IsWhiteSpace()
        {
            return _reader.Current == ' ' || _reader.Current == '\t';
        }

        private bool IsOpeningBracket()
        {
            return _reader.Current == '<';
        }

        private bool IsClosingBracket()
        {
            return _reader.Current == '>';
        }
    }
}
