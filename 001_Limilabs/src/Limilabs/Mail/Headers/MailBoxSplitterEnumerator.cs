/*
 * Finds the commas that separate mailboxes. Quotes toggle the name state only outside groups, and
 * each ':' or ';' outside a quoted name raises or lowers the group depth.
 */
namespace Limilabs.Mail.Headers;

class MailBoxSplitterEnumerator
    : IWordSplitterEnumerator
{
    readonly Text _value;

    bool _insideName;
    int _insideGroup;

    public MailBoxSplitterEnumerator(string value)
    {
        _value = new Text(value);
    }

    public int MoveNext()
    {
        while (Next())
        {
            // Only commas at depth zero outside quotes count: in "g: a@b, c@d;, e@f" just the
            // comma after ';' is returned.
            if (!_insideName && _insideGroup == 0 && _value.Is(','))
                return _value.Index;
        }

        return -1;
    }

    bool Next()
    {
        if (!_value.MoveNext())
            return false;

        if (_insideGroup == 0 && IsQuote())
            _insideName = !_insideName;

        if (!_insideName)
        {
            if (IsColon())
                _insideGroup++;

            if (IsSemicolon())
                _insideGroup--;
        }

        return true;
    }

    bool IsQuote()
    {
        return _value.Is('\"');
    }

    bool IsColon()
    {
        return _value.Is(':');
    }

    bool IsSemicolon()
    {
        return _value.Is(';');
    }
}
