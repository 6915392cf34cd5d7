using System;
using System.Collections.Generic;
using System.Text;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// One part of an IMAP reply's data: an atom (UID, 12, \Seen), a string (quoted, or a literal
    /// "{n}" followed by n characters) or NIL, or a parenthesized list of parts. Parse reads a whole
    /// reply line; a key's value is the part after the key ("UID 12").
    /// </summary>
    internal class TokenPart : ISubToken
    {
        private readonly string _value;
        private readonly bool _isString;
        private readonly List<TokenPart> _parts;

        private TokenPart(string value, bool isString, List<TokenPart> parts)
        {
            _value = value;
            _isString = isString;
            _parts = parts;
        }

        /// <summary>
        /// Reads a whole line as a list of its parts.
        /// </summary>
        public static TokenPart Parse(string text)
        {
            return new TokenPart(null, false, ParseList(text));
        }

        /// <summary>
        /// The parts of the text, one an item; an unclosed list ends with the text.
        /// </summary>
        public static List<TokenPart> ParseList(string text)
        {
            int position = 0;
            return ReadParts(text ?? "", ref position, false);
        }

        private static List<TokenPart> ReadParts(string text, ref int i, bool inList)
        {
            var parts = new List<TokenPart>();
            while (i < text.Length)
            {
                char c = text[i];
                if (c == ' ' || c == '\r' || c == '\n')
                {
                    i++;
                }
                else if (c == ')' || c == ']')
                {
                    i++;
                    if (inList)
                        return parts;
                }
                else if (c == '(')
                {
                    i++;
                    parts.Add(new TokenPart(null, false, ReadParts(text, ref i, true)));
                }
                else if (c == '"')
                {
                    parts.Add(new TokenPart(ReadQuoted(text, ref i), true, null));
                }
                else if (c == '{' && ReadLiteral(text, ref i, out string literal))
                {
                    parts.Add(new TokenPart(literal, true, null));
                }
                else
                {
                    parts.Add(new TokenPart(ReadAtom(text, ref i), false, null));
                }
            }
            return parts;
        }

        private static string ReadQuoted(string text, ref int i)
        {
            var value = new StringBuilder();
            for (i++; i < text.Length && text[i] != '"'; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                    i++;
                value.Append(text[i]);
            }
            i++;
            return value.ToString();
        }

        private static bool ReadLiteral(string text, ref int i, out string literal)
        {
            literal = null;
            int close = text.IndexOf('}', i);
            if (close < 0 || !int.TryParse(text.Substring(i + 1, close - i - 1).TrimEnd('+'), out int length))
                return false;
            int start = close + 1;
            if (text.Length >= start + 2 && text[start] == '\r' && text[start + 1] == '\n')
                start += 2;
            length = Math.Min(length, text.Length - start);
            literal = text.Substring(start, length);
            i = start + length;
            return true;
        }

        /// <summary>
        /// An atom runs to a space or a parenthesis; brackets stay inside it (BODY[HEADER.FIELDS (A B)]).
        /// </summary>
        private static string ReadAtom(string text, ref int i)
        {
            int start = i;
            int depth = 0;
            for (; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '[')
                    depth++;
                else if (c == ']' && depth > 0)
                    depth--;
                else if (depth == 0 && (c == ' ' || c == '(' || c == ')' || c == '\r' || c == '\n'))
                    break;
            }
            return text.Substring(start, i - start);
        }

        /// <summary>
        /// The atom NIL (no value); a quoted "NIL" is a string.
        /// </summary>
        public bool HasNil()
        {
            return !_isString && _parts == null && string.Equals(_value, "NIL", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the part is a number (an atom of digits).
        /// </summary>
        public bool IsNumber
        {
            get { return !_isString && _parts == null && long.TryParse(_value, out _); }
        }

        /// <summary>
        /// The value of an atom or string; null for NIL and lists.
        /// </summary>
        public string GetString()
        {
            return HasNil() ? null : _value;
        }

        public string GetString(int index)
        {
            List<TokenPart> parts = GetParts();
            return index < parts.Count ? parts[index].GetString() : null;
        }

        /// <summary>
        /// The parts of a list; empty for an atom, a string or NIL.
        /// </summary>
        public List<TokenPart> GetParts()
        {
            return _parts ?? new List<TokenPart>();
        }

        /// <summary>
        /// The value after the key, e.g. Get("UID") of "(UID 12 FLAGS ())" is "12"; null when the
        /// key is missing. Keys are atoms matched without case, searched in this list first, then
        /// in the lists it holds.
        /// </summary>
        public string Get(string key)
        {
            return GetPart(key)?.GetString();
        }

        public TokenPart GetPart(string key)
        {
            List<TokenPart> parts = GetParts();
            for (int i = 0; i + 1 < parts.Count; i++)
            {
                if (parts[i].IsAtom(key))
                    return parts[i + 1];
            }
            foreach (TokenPart part in parts)
            {
                TokenPart found = part._parts != null ? part.GetPart(key) : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The value after the first key that <paramref name="key"/> accepts, e.g. the literal
        /// after BODY[HEADER]; null when none does.
        /// </summary>
        public string GetValue(Predicate<string> key)
        {
            List<TokenPart> parts = GetParts();
            for (int i = 0; i + 1 < parts.Count; i++)
            {
                if (!parts[i]._isString && parts[i]._parts == null && parts[i]._value != null && key(parts[i]._value))
                    return parts[i + 1].GetString();
            }
            return null;
        }

        private bool IsAtom(string key)
        {
            return !_isString && _parts == null && string.Equals(_value, key, StringComparison.OrdinalIgnoreCase);
        }
    }
}
