/*
 * Splits a template string into literal text parts and bracketed function parts. Parse walks the
 * characters once with a CharacterReader and gathers text in a buffer. Flush turns the buffer into
 * a part whenever a bracket switches mode, so each part's kind follows the mode its text was
 * gathered in. A backslash makes the next character literal, while nested or unmatched brackets
 * throw TemplateException. For example, "a[b]c" yields the text "a", the function "b" and the text
 * "c".
 */
using System.Collections.Generic;
using System.Text;

namespace Limilabs.Mail.Templates;

class TemplateParser
{
    protected readonly CharacterReader _reader;
    private bool _inFunction;
    private bool _isEscaped;
    private StringBuilder _text;
    private List<TemplatePart> _parts;

    public TemplateParser(string s)
    {
        _reader = new CharacterReader(s);
    }

    /// <summary>
    /// A backslash is skipped and the character after it is returned marked as escaped. A backslash
    /// at the very end ends the input and is dropped.
    /// </summary>
    private bool Next()
    {
        if (!_reader.MoveNext())
        {
            return false;
        }
        if (IsEscape())
        {
            _isEscaped = true;
            return _reader.MoveNext();
        }
        _isEscaped = false;
        return true;
    }

    public List<TemplatePart> Parse()
    {
        // State is reset first, so Parse can be called more than once on the same parser.
        Initialize();
        while (Next())
        {
            if (!_isEscaped)
            {
                if (IsLeftBracket())
                {
                    if (_inFunction)
                    {
                        throw new TemplateException("Unmatched left square bracket in the template file.");
                    }
                    // Flushing before the mode switch keeps the text before the bracket as a
                    // literal part.
                    Flush();
                    _inFunction = true;
                    continue;
                }
                if (IsRightBracket())
                {
                    if (!_inFunction)
                    {
                        throw new TemplateException("Unmatched right square bracket in the template file.");
                    }
                    Flush();
                    _inFunction = false;
                    continue;
                }
            }
            // Escaped brackets and backslashes arrive here as plain characters, so "\[x" gives the
            // literal "[x".
            _text.Append(_reader.Current);
        }
        if (_inFunction)
        {
            throw new TemplateException("Unmatched left square bracket in the template file.");
        }
        Flush();
        return _parts;
    }

    private void Initialize()
    {
        _parts = new List<TemplatePart>();
        _text = new StringBuilder();
        _reader.Reset();
    }

    private void Flush()
    {
        var temp = _text.ToString();
        // Empty buffers are skipped, so "[]" and adjacent brackets produce no part, and the
        // TemplatePart factories never receive empty text.
        if (temp != "")
        {
            _parts.Add(CreatePart(temp, _inFunction));
        }
        _text.Length = 0;
    }

    static TemplatePart CreatePart(string text, bool isFunction)
    {
        if (isFunction)
        {
            return TemplatePart.CreateFunction(text);
        }
        return TemplatePart.Create(text);
    }

    private bool IsEscape()
    {
        return Is('\\');
    }

    private bool IsLeftBracket()
    {
        return Is('[');
    }

    private bool IsRightBracket()
    {
        return Is(']');
    }

    private bool Is(char c)
    {
        return _reader.Current == c;
    }
}
