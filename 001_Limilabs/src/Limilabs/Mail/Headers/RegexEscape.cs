using System.Text;

namespace Limilabs.Mail.Headers;

/// <summary>
/// Makes one part of an address (the local part or the domain) safe to write: a part made of
/// atext characters and dots (RFC 5322 3.2.3, non-ASCII allowed as in RFC 6532), a quoted string
/// or a domain literal is kept as it is; any other text is written as a quoted string, with
/// '"' and '\' escaped by a backslash.
/// </summary>
static class RegexEscape
{
    const string Specials = "!#$%&'*+-/=?^_`{|}~.";

    public static string Escape(string part)
    {
        if (string.IsNullOrEmpty(part))
            return part;

        if (IsEnclosed(part, '"', '"') || IsEnclosed(part, '[', ']'))
            return part;

        if (IsDotAtomText(part))
            return part;

        var sb = new StringBuilder(part.Length + 2);
        sb.Append('"');
        foreach (char c in part)
        {
            if (c == '"' || c == '\\')
                sb.Append('\\');
            sb.Append(c);
        }
        sb.Append('"');
        return sb.ToString();
    }

    static bool IsEnclosed(string part, char open, char close)
    {
        return part.Length >= 2 && part[0] == open && part[part.Length - 1] == close;
    }

    static bool IsDotAtomText(string part)
    {
        foreach (char c in part)
        {
            if (c > 127)
                continue;
            if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z' || c >= '0' && c <= '9')
                continue;
            if (Specials.IndexOf(c) >= 0)
                continue;
            return false;
        }
        return true;
    }
}
