/*
 * Decodes header values and splits them into whitespace-separated runs. QuotedValueDecoder walks a
 * value once: it keeps quoted strings and their escapes verbatim, moves parenthesized comments
 * into Metadata, and treats text after "=?" as literal until "?=". HeaderDivider drives a
 * HeaderTokenizer and cuts the source at each boundary between whitespace and non-whitespace
 * outside parentheses and quotes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// Result of a decode: the value with its comments removed, plus each comment's inner text in
    /// order of appearance.
    /// </summary>
    class ValueAndMetadata
    {
        public string Value { get; set; }
        public List<string> Metadata { get; }

        public ValueAndMetadata()
        {
            Metadata = new List<string>();
        }
    }

    class QuotedValueDecoder
    {
        public string DecodeValue(string value)
        {
            return (this.DecodeValueAndAttributes(value)).Value;
        }

        /// <summary>
        /// A null input returns an empty result whose Value stays null. For example, "a (c1)
        /// \"x(y)\" b(c2)" gives Value "a  \"x(y)\" b" and Metadata ["c1", "c2"].
        /// </summary>
        public ValueAndMetadata DecodeValueAndAttributes(string value)
        {
            var result = new ValueAndMetadata();
            if (value == null)
                return result;

            var dst = new StringBuilder(value.Length);
            var buffer = new StringBuilder();

            // isInBrackets tracks a double-quoted string, not parentheses.
            var isInBrackets = false;
            // quoteOn marks an "=?" sequence. While it is set, double quotes and parentheses are
            // copied as plain characters.
            var quoteOn = false;

            for (var i = 0; i < value.Length; i++)
            {
                if (!isInBrackets)
                {
                    if (value[i] == '"' && !quoteOn)
                    {
                        // The opening quote falls through to the append below, so quote characters
                        // stay in the output.
                        isInBrackets = true;
                    }
                    else if (value[i] == '(' && !quoteOn)
                    {
                        // Depth counter for nested parentheses. The loop stops at balance or at
                        // the last character, so an unclosed comment takes the rest of the string.
                        var brackets = 1;
                        while (brackets != 0 && i < value.Length - 1)
                        {
                            i++;
                            // A backslash and the character after it are both skipped, so escaped
                            // characters never reach the comment text.
                            if (value[i] == '\\')
                            {
                                //read escaped-able character
                                i++;
                                continue;
                            }
                            if (value[i] == '(')
                                brackets++;
                            else if (value[i] == ')')
                                brackets--;

                            // Inner parentheses are kept and the closing one at depth zero is
                            // dropped, so "(a(b)c)" yields "a(b)c".
                            if (brackets > 0)
                                buffer.Append(value[i]);
                        }
                        result.Metadata.Add(buffer.ToString());
                        buffer.Length = 0;
                        // The comment never reaches the output value. The continue moves past the
                        // closing parenthesis.
                        continue;
                    }
                    else if (value[i] == '=' && PeekChar(value, i + 1) == '?')
                    {
                        // quoteOn is set only if a further marker from StringTable occurs after
                        // these two characters, so a lone "=?" changes nothing.
                        quoteOn = value.IndexOf(StringTable.Get("oDX668Zt"), i + 2, StringComparison.InvariantCulture) != -1;
                    }
                    else if (value[i] == '?' && PeekChar(value, i + 1) == '=')
                        quoteOn = false;
                }
                else if (value[i] == '"')
                    isInBrackets = false;
                else if (value[i] == '\\')
                {
                    dst.Append(value[i]);
                    i++;
                    if (i < value.Length)
                        dst.Append(value[i]);
                    continue;
                }

                dst.Append(value[i]);
            }
            result.Value = dst.ToString();
            return result;
        }

        /// <summary>
        /// Returns null past the end, so lookahead at the last character is never out of range.
        /// </summary>
        static char? PeekChar(string source, int counter)
        {
            if (counter >= source.Length)
                return null;

            return source[counter];
        }
    }

    /// <summary>
    /// Splits a header into runs that alternate between non-whitespace and whitespace. Whitespace
    /// inside parentheses or inside tokens the tokenizer reports as quoted does not start a new
    /// run.
    /// </summary>
    class HeaderDivider
    {
        /// <summary>
        /// Records only whether a parenthesis is open, not its depth: the first ")" clears it
        /// whatever the nesting.
        /// </summary>
        bool _inBrackets;
        /// <summary>
        /// True while the current run is whitespace. It starts false, so a run of non-whitespace at
        /// the very start causes no cut.
        /// </summary>
        bool _isWhitespaceNotation;
        readonly HeaderTokenizer tokenizer;
        readonly string _source;

        public HeaderDivider(string source)
        {
            _source = source;
            tokenizer = new HeaderTokenizer(source);
        }

        /// <summary>
        /// Reads tokens until the whitespace state flips outside parentheses and quotes, then
        /// returns true with the tokenizer positioned at the token that caused the flip. It returns
        /// false when the input is exhausted.
        /// </summary>
        internal bool MoveNext()
        {
            while (Read())
            {
                if (!_inBrackets && !tokenizer.IsQuoted)
                {
                    if (_CurrentCharIsWhitespace() && !_isWhitespaceNotation)
                    {
                        _isWhitespaceNotation = true;
                        return true;
                    }
                    if (!_CurrentCharIsWhitespace() && _isWhitespaceNotation)
                    {
                        _isWhitespaceNotation = false;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Each flip cuts the source at the tokenizer's EndIndex. The remainder is always added
        /// last, so the result is never empty; an empty source gives one empty string.
        /// </summary>
        public List<string> Divide()
        {
            var result = new List<string>();
            int currIndex = 0;
            while (MoveNext())
            {
                int index = tokenizer.EndIndex;
                result.Add(_source.Substring(currIndex, index - currIndex));
                currIndex = index;
            }

            result.Add(_source.Substring(currIndex, _source.Length - currIndex));
            return result;
        }

        bool Read()
        {
            if (!tokenizer.Next())
                return false;

            // The bracket state is updated before MoveNext tests whitespace, so an opening "("
            // already counts as inside parentheses.
            if (BracketOn() && !_inBrackets)
                _inBrackets = true;
            else
                if (BracketOff() && _inBrackets)
                    _inBrackets = false;
            return true;
        }

        bool BracketOn()
        {
            return tokenizer.Special == '(';
        }

        bool BracketOff()
        {
            return tokenizer.Special == ')';
        }

        protected bool _CurrentCharIsWhitespace()
        {
            return char.IsWhiteSpace(tokenizer.Special);
        }
    }
}
