/*
 * Holds one SMTP command parameter and renders it either as a bare keyword or as KEY=VALUE.
 */
namespace Limilabs.Client.SMTP;

class DsnParameter(string key, string? value)
{
    public DsnParameter(string key)
        : this(key, null)
    {
    }

    public string Key { get; } = key;
    public string? Value { get; } = value;

    internal string BuildParameter()
    {
        // A null value marks a keyword-only parameter such as SMTPUTF8.
        if (Value is null)
            return Key;

        return string.Format("{0}={1}", Key, Value);
    }
}
