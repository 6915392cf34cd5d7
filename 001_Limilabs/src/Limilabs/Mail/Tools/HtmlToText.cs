using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Limilabs.Mail.Tools
{
    /// <summary>
    /// Turns HTML into the plain text of a message's text part: head, script and style are
    /// dropped, line and block tags become line breaks, cells are separated by tabs, other tags
    /// are removed and entities decoded.
    /// </summary>
    internal class HtmlToText
    {
        private static readonly Regex _dropped = new Regex(@"<(head|script|style|title)\b.*?</\1\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex _comment = new Regex(@"<!--.*?-->", RegexOptions.Singleline);
        private static readonly Regex _lineBreak = new Regex(@"<br\s*/?>", RegexOptions.IgnoreCase);
        private static readonly Regex _blockEnd = new Regex(@"</?(p|div|tr|table|h[1-6]|li|ul|ol|blockquote|pre)\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex _cell = new Regex(@"</(td|th)\s*>", RegexOptions.IgnoreCase);
        private static readonly Regex _tag = new Regex(@"<[^>]*>", RegexOptions.Singleline);
        private static readonly Regex _spaces = new Regex(@"[ \t\r\n]+");
        private static readonly Regex _blankLines = new Regex(@"(\r\n){3,}");

        public string Html2Text(string html)
        {
            string text = _comment.Replace(html, string.Empty);
            text = _dropped.Replace(text, string.Empty);
            text = _spaces.Replace(text, " ");
            text = _lineBreak.Replace(text, "\r\n");
            text = _cell.Replace(text, "\t");
            text = _blockEnd.Replace(text, "\r\n");
            text = _tag.Replace(text, string.Empty);
            text = WebUtility.HtmlDecode(text);

            var sb = new StringBuilder();
            foreach (string line in text.Split(new[] { "\r\n" }, System.StringSplitOptions.None))
                sb.Append(line.Trim(' ', '\t')).Append("\r\n");
            return _blankLines.Replace(sb.ToString(), "\r\n\r\n").Trim('\r', '\n');
        }
    }
}
