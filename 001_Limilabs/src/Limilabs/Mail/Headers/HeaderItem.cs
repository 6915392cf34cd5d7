/*
 * Splits a raw header field into a name and a value and renders it back in several forms. Key is
 * the trimmed, lower-invariant name used for lookup, while Name and Value keep the text as read,
 * with the value holding whatever followed the colon. Render uses Key with a cleaned, quoted
 * value, and RenderLowered uses Key with a lowered value. RenderOriginal and WriteTo reproduce
 * Name and Value unchanged.
 */
using System;
using System.Text;

namespace Limilabs.Mail.Headers;

[Serializable]
class HeaderItem
{
    public string Key { get; private set; }
    public string Name { get; private set; }
    public string Value { get; private set; }
    public string UnquotedValue { get; private set; }
    public bool Quoted { get; private set; }
    public bool HasBoundaries => Key.StartsWith(Boundary.Single);

    /// <summary>
    /// Strips every Boundary.Single from Value, then the leading keyword character that Unquote
    /// drops.
    /// </summary>
    public string GetKey()
    {
        return Unquote(Value.Replace(Boundary.Single, string.Empty));
    }

    /// <summary>
    /// Leaves Value and UnquotedValue unset; each caller in this class follows with SetValue or an
    /// object initializer.
    /// </summary>
    HeaderItem(string value)
    {
        Checker.IsNotNull(value, Boundary.Single);

        Name = value;
        Key = CreateKey(Name);
        Quoted = true;
    }

    public HeaderItem(string key, string value)
        : this(key)
    {
        Checker.IsNotEmpty(key, Boundary.Single);
        Checker.IsNotNull(value, Boundary.Single);

        SetValue(HeaderSeparator.ValuePrefix + value);
    }

    void SetValue(string value)
    {
        Checker.IsNotNull(value, Boundary.Single);

        Value = value;
        UnquotedValue = Unquote(value);
        Quoted = Value.IsQuotedHeaderValue();
    }

    public string Render()
    {
        var key = GetKey().HeaderValueQuote();
        return string.Format(HeaderSeparator.Format, Key, key.Trim());
    }

    public string RenderLowered()
    {
        var value = Value.HeaderValueToLower();
        return string.Format(HeaderSeparator.Format, Key, value);
    }

    public string RenderOriginal()
    {
        return string.Format(HeaderSeparator.Format, Name, Value);
    }

    public void ReplaceValue(string oldValue, string newValue)
    {
        SetValue(Value.Replace(oldValue, newValue));
    }

    internal static string Unquote(string value)
    {
        // At most one leading character is removed, and only when CharHelper.IsKeyword accepts it.
        if (value.Length > 0 && CharHelper.IsKeyword(value[0]))
            return value.Substring(1);

        return value;
    }

    public static HeaderItem Parse(string field)
    {
        HeaderItem item;
        // Splitting into at most two parts keeps later colons in the value: "Subject: a:b" gives
        // name "Subject" and value " a:b".
        var cuttedField = field.Split([':'], 2);

        if (cuttedField.Length == 2)
        {
            item = new HeaderItem(cuttedField[0]);
            item.SetValue(cuttedField[1]);
        }
        else
        {
            item = new HeaderItem(field);
            item.SetValue(string.Empty);
        }

        return item;
    }

    public override string ToString()
    {
        return Render();
    }

    public void WriteTo(StringBuilder sb)
    {
        sb.AppendFormat(HeaderSeparator.Format, Name, Value);
    }

    public HeaderItem Clone()
    {
        var item = new HeaderItem(Name)
        {
            Value = Value,
            UnquotedValue = UnquotedValue,
            Quoted = Quoted
        };

        return item;
    }

    public static string CreateKey(string key)
    {
        return key.Trim().ToLowerInvariant();
    }
}
