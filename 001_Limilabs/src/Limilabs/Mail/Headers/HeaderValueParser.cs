using System.Text;

namespace Limilabs.Mail.Headers;

/// <summary>
/// Reads a header value one word at a time, with space and tab as separators. Text between '&lt;'
/// and '&gt;' forms a single word whose whitespace is dropped rather than splitting it, so "&lt;a
/// b&gt; c" yields "ab" and then "c".
/// </summary>
class HeaderValueParser
{
    readonly Text _value;

    bool _insideBrackets;
    readonly StringBuilder _word = new();

    public HeaderValueParser(string value)
    {
        _value = new Text(value);
    }

    public string? NextWord()
    {
        // The read position and the bracket flag persist across calls; only the word buffer is
        // reset.
        _word.Length = 0;

        while (_value.MoveNext())
        {
            if (IsWhiteSpace())
            {
                if (!_insideBrackets && _word.Length > 0)
                    return _word.ToString();
            }
            else
            {
                if (IsMoreThan())
                {
                    while (_value.MoveNext())
                    {
                        if (!IsMoreThan())
                            break;
                    }

                    _insideBrackets = false;
                    // A '>' ends the word even when it is empty, so "<>" returns an empty string
                    // rather than null.
                    return _word.ToString();
                }

                if (IsLessThan())
                    _insideBrackets = true;
                else
                    _word.Append(_value.Current);
            }
        }

        if (_word.Length > 0)
            return _word.ToString();

        return null;
    }

    bool IsWhiteSpace()
    {
        return _value.Is(' ') || _value.Is('\t');
    }

    bool IsLessThan()
    {
        return _value.Is('<');
    }

    bool IsMoreThan()
    {
        return _value.Is('>');
    }
}
