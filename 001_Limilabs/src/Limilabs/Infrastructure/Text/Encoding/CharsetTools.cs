namespace Limilabs.Infrastructure.Text.Encoding
{
    /// <summary>
    /// Finds the encoding a charset name stands for; an empty or unknown name gives the fallback
    /// (UTF-8 when none is given) and says so through the match.
    /// </summary>
    internal class CharsetTools
    {
        private readonly System.Text.Encoding _fallback;

        public CharsetTools(System.Text.Encoding fallback)
        {
            _fallback = fallback ?? System.Text.Encoding.UTF8;
        }

        public System.Text.Encoding GetEncoding(string charset, out CharsetMatch match)
        {
            if (string.IsNullOrEmpty(charset))
            {
                match = CharsetMatch.Empty;
                return _fallback;
            }
            try
            {
                System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(charset.Trim().Trim('"'));
                match = CharsetMatch.Specified;
                return encoding;
            }
            catch (System.ArgumentException)
            {
                match = CharsetMatch.Unknown;
                return _fallback;
            }
        }
    }
}
