namespace Limilabs.Mail.Templates;

/// <summary>
/// Reads a string one character at a time: MoveNext steps to the next character (false past the
/// end), Current is that character, Position its index (-1 before the first), Reset starts over.
/// </summary>
class CharacterReader
{
    private readonly string _text;

    public CharacterReader(string text)
    {
        _text = text;
        Reset();
    }

    public int Position { get; private set; }

    public char Current
    {
        get { return _text[Position]; }
    }

    public bool MoveNext()
    {
        if (Position + 1 >= _text.Length)
        {
            Position = _text.Length;
            return false;
        }
        Position++;
        return true;
    }

    public void Reset()
    {
        Position = -1;
    }
}
