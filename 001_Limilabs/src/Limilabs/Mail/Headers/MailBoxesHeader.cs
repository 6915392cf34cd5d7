/*
 * Keeps a mailbox list header as an observable list parsed by MailBoxParser.Split from the
 * unfolded first raw line. Each mailbox is rendered with the header's RenderMode, and the results
 * are merged with commas through MultiValuesCommaHeaderHandler. Edits to the list raise the
 * header's change event.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Limilabs.Mail.Headers;

[Serializable]
class MailBoxesHeader : HeaderBase
{
    ObservableList<MailBox> _values;
    public IList<MailBox> Value => _values;

    public bool RequireEncoding
    {
        get
        {
            // True once any mailbox needs Encoded; false for an empty list.
            foreach (MailBox mailbox in _values)
                if (mailbox.MinimumRequiredRenderMode() == EncodingMethod.Encoded)
                    return true;
            return false;
        }
    }

    public override void ParseHeaderValue(List<string> values)
    {
        if (values.Count == 0)
        {
            _values = [];
        }
        else
        {
            var value = new HeaderUnfolder().Unfold(values[0]);
            var parser = new MailBoxParser();
            // A new list replaces the old one, so the handler is attached again below; the
            // replacement itself raises no change event.
            _values = [.. parser.Split(value)];
        }

        _values.Changed += _values_Changed;
    }

    public override List<string> GetHeaderValue()
    {
        var list = _values.ConvertAll(RenderAddress);
        return new MultiValuesCommaHeaderHandler(',').Merge(list);
    }

    public MailBoxesHeader(string name)
        : base(name)
    {
        _values = [];

        _values.Changed += _values_Changed;
    }

    public override string ToString()
    {
        return _values.ToString();
    }

    void _values_Changed(object? sender, EventArgs e)
    {
        OnChanged();
    }

    string RenderAddress(MailBox m)
    {
        return m.Render(RenderMode);
    }
}
