using System.Text.RegularExpressions;

namespace Limilabs.Mail.Headers;

/// <summary>
/// Removes the backslashes of quoted pairs (RFC 5322 3.2.1) from the content of a quoted string:
/// \" becomes " and \\ becomes \.
/// </summary>
class RegexReplace
{
    static readonly Regex _quotedPair = new Regex(@"\\(.)", RegexOptions.Singleline);

    readonly string _value;

    public RegexReplace(string value)
    {
        _value = value;
    }

    public string Value()
    {
        if (string.IsNullOrEmpty(_value))
            return _value;

        return _quotedPair.Replace(_value, "$1");
    }
}
