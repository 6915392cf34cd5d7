namespace Limilabs.Mail.Headers;

/// <summary>
/// A cursor over a string: it starts before the first character and moves one character at a time.
/// </summary>
class Text
{
    readonly string _value;

    public Text(string value)
    {
        _value = value ?? string.Empty;
        Index = -1;
    }

    /// <summary>
    /// The position of the current character; -1 before the first move.
    /// </summary>
    public int Index { get; private set; }

    /// <summary>
    /// Moves to the next character; false (and stays past the end) when there is none.
    /// </summary>
    public bool MoveNext()
    {
        if (Index >= _value.Length)
            return false;

        Index++;
        return Index < _value.Length;
    }

    /// <summary>
    /// The current character.
    /// </summary>
    public char Current
    {
        get { return _value[Index]; }
    }

    /// <summary>
    /// Whether the current character is <paramref name="c"/>.
    /// </summary>
    public bool Is(char c)
    {
        return Index >= 0 && Index < _value.Length && _value[Index] == c;
    }
}
