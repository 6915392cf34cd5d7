namespace Limilabs.Mail.Headers;

/// <summary>
/// Turns a word that may be a quoted string into its content: the text is trimmed, and when it is
/// enclosed in double quotes they are removed together with the backslashes of quoted pairs.
/// </summary>
class QuotationRemoval
{
    readonly string _value;

    public QuotationRemoval(string value)
    {
        _value = value;
    }

    public string Get()
    {
        if (_value == null)
            return null;

        string value = _value.Trim();
        if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
            return new RegexReplace(value.Substring(1, value.Length - 2)).Value();

        return value;
    }
}
