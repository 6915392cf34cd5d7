using System.Text.RegularExpressions;

namespace Limilabs.Mail.Headers;

/// <summary>
/// Unfolds a header value (RFC 5322 2.2.3): a line break followed by a space or tab is removed,
/// the whitespace itself is kept.
/// </summary>
class HeaderUnfolder
{
    static readonly Regex _fold = new Regex(@"\r?\n(?=[ \t])");

    public string Unfold(string value)
    {
        if (string.IsNullOrEmpty(value))
            return value;

        return _fold.Replace(value, string.Empty);
    }
}
