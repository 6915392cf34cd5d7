/*
 * Holds one lowered word as a header value. Parsing unfolds the first raw line, lowers it, keeps
 * its first word and swaps Boundary.Double for Boundary.Single. Rendering reverses that swap and
 * wraps the text in Boundary.Double.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.Headers;

[Serializable]
class ContentTransferEncodingHeader : BaseHeader
{
    string? _value;
    public string Value
    {
        // After parsing an empty list or a blank value this returns null, despite the non-null
        // type.
        get => _value!;
        set
        {
            _value = value;
            OnChanged();
        }
    }

    public ContentTransferEncodingHeader(string name)
        : base(name)
    {
    }

    public override void ParseHeaderValue(List<string> values)
    {
        // Only the first raw line is read, and parsing sets the field directly, so unlike the
        // setter it raises no change event.
        if (values.Count == 0)
            _value = null;
        else
            _value = Parse(values[0]);
    }

    public override List<string> GetHeaderValue()
    {
        if (_value == null)
            return [];

        return [Render(_value)];
    }

    static string? Parse(string value)
    {
        value = new HeaderUnfolder().Unfold(value);
        return ParseValue(value);
    }

    internal static string? ParseValue(string? value)
    {
        if (value == null)
            return null;

        value = value.HeaderValueToLower();
        if (string.IsNullOrEmpty(value))
            return null;

        var reader = new HeaderValueParser(value);
        var word = reader.NextWord();
        if (word != null)
            return word.Replace(Boundary.Double, Boundary.Single);

        return null;
    }

    public static string Render(string? value)
    {
        // GetHeaderValue never passes null here, so this branch only serves other callers.
        if (value == null)
            return Boundary.Double;

        return Boundary.Double + RenderRaw(value) + Boundary.Double;
    }

    static string RenderRaw(string value)
    {
        value = new HeaderUnfolder().Unfold(value);
        value = value.HeaderValueToLower();
        value = value.Replace(Boundary.Double, Boundary.Single).Replace(Boundary.Single, Boundary.Double);

        return value;
    }
}
