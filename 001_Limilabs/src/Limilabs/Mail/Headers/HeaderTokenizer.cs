namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// Reads header text a character at a time, knowing whether the character stands inside a
    /// quoted string; a backslash escapes the character after it.
    /// </summary>
    internal class HeaderTokenizer
    {
        private readonly string _source;
        private int _index = -1;
        private bool _escaped;

        public HeaderTokenizer(string source)
        {
            _source = source ?? string.Empty;
        }

        /// <summary>
        /// The character just read.
        /// </summary>
        public char Special { get; private set; }

        /// <summary>
        /// Whether the character just read is inside quotes (the opening quote included).
        /// </summary>
        public bool IsQuoted { get; private set; }

        /// <summary>
        /// The position of the character just read.
        /// </summary>
        public int EndIndex
        {
            get { return _index; }
        }

        public bool Next()
        {
            if (_index + 1 >= _source.Length)
                return false;
            _index++;
            Special = _source[_index];
            if (_escaped)
                _escaped = false;
            else if (Special == '\\' && IsQuoted)
                _escaped = true;
            else if (Special == '"')
                IsQuoted = !IsQuoted;
            return true;
        }
    }
}
