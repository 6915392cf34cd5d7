using System.Text;

namespace Limilabs.Mail.Common;

/// <summary>
/// String helpers for rendering mail elements.
/// </summary>
static class QuotedStringExtensions
{
    /// <summary>
    /// The text as an RFC 5322 quoted string: enclosed in double quotes, with '"' and '\' escaped
    /// by a backslash.
    /// </summary>
    public static string Wrap(this string text)
    {
        var sb = new StringBuilder((text?.Length ?? 0) + 2);
        sb.Append('"');
        if (text != null)
        {
            foreach (char c in text)
            {
                if (c == '"' || c == '\\')
                    sb.Append('\\');
                sb.Append(c);
            }
        }
        sb.Append('"');
        return sb.ToString();
    }
}
