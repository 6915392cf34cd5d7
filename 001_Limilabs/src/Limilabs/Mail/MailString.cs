using System;

namespace Limilabs.Mail
{
    /// <summary>
    /// The text of a message or of one of its parts, as the MIME parser cuts it.
    /// </summary>
    [Serializable]
    public class MailString
    {
        private readonly string _text;

        public MailString(string text)
        {
            _text = text ?? string.Empty;
        }

        public int Length
        {
            get { return _text.Length; }
        }

        public bool StartsWith(string value)
        {
            return _text.StartsWith(value, StringComparison.Ordinal);
        }

        public int IndexOf(string value)
        {
            return _text.IndexOf(value, StringComparison.Ordinal);
        }

        public int IndexOf(string value, int startIndex)
        {
            return _text.IndexOf(value, startIndex, StringComparison.Ordinal);
        }

        public MailString Substring(int startIndex)
        {
            return new MailString(_text.Substring(startIndex));
        }

        public MailString Substring(int startIndex, int length)
        {
            return new MailString(_text.Substring(startIndex, length));
        }

        public string GetString()
        {
            return _text;
        }

        public override string ToString()
        {
            return _text;
        }

        public static explicit operator MailString(string text)
        {
            return new MailString(text);
        }

        public static explicit operator string(MailString text)
        {
            return text == null ? null : text._text;
        }
    }
}
