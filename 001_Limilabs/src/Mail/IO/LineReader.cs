/*
 * Splits a string into lines one call at a time, keeping a position so each call starts where the
 * last one ended. ReadCrLfLine breaks only on CR LF, while ReadLine also accepts LF CR and a lone
 * CR or LF; SplitLines collects ReadLine results until null.
 */
using System.Collections.Generic;

namespace Mail.IO;

class LineReader
{
    private readonly string _text;

    private int _position;

    public LineReader(string text)
    {
        __0__00_00._0(text, ____00._0(""));
        _text = text;
    }

    public string ReadCrLfLine()
    {
        if (_position == _text.Length)
        {
            return null;
        }

        int num = _position;
        char c = '\0';
        while (_position < _text.Length)
        {
            char c2 = c;
            c = _text[_position];
            if (c2 == '\r' && c == '\n')
            {
                _position++;
                // Subtracting 2 drops the CR LF; a lone CR or LF stays in the line, so "a\nb\r\n"
                // yields "a\nb".
                return _text.Substring(num, _position - num - 2);
            }

            _position++;
        }

        return _text.Substring(num, _position - num);
    }

    public string ReadLine()
    {
        if (_position == _text.Length)
        {
            return null;
        }

        int num = _position;
        char c = '\0';
        while (_position < _text.Length)
        {
            char c2 = c;
            c = _text[_position];
            if ((c2 == '\r' && c == '\n') || (c2 == '\n' && c == '\r'))
            {
                _position++;
                return _text.Substring(num, _position - num - 2);
            }

            if (c2 is '\r' or '\n')
            {
                // A lone break is seen one character late, so the position is not advanced and the
                // current character starts the next line: "a\nb" gives "a", then "b".
                return _text.Substring(num, _position - num - 1);
            }

            _position++;
        }

        if (c is '\r' or '\n')
        {
            // Trims a final lone CR or LF.
            return _text.Substring(num, _position - num - 1);
        }

        return _text.Substring(num, _position - num);
    }

    public static List<string> SplitLines(string text)
    {
        List<string> list = new List<string>();
        if (text == null)
        {
            return list;
        }

        string item;
        LineReader obj = new LineReader(text);
        while ((item = obj.ReadLine()) != null)
        {
            list.Add(item);
        }

        return list;
    }
}
