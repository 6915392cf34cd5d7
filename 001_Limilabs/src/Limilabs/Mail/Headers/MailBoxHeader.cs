/*
 * Holds a single MailBox parsed by MailBoxParser from the unfolded first raw line and rendered
 * with the header's RenderMode; a null mailbox renders as no value.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.Headers;

[Serializable]
class MailBoxHeader : HeaderBase
{
    MailBox? _value;
    public MailBox? Value
    {
        get => _value;
        set
        {
            _value = value;
            OnChanged();
        }
    }

    public override void ParseHeaderValue(List<string> values)
    {
        if (values.Count == 0)
        {
            // Parsing assigns the field directly, so only the setter raises a change event.
            _value = null;
        }
        else
        {
            var value = new HeaderUnfolder().Unfold(values[0]);
            _value = new MailBoxParser().Parse(value);
        }
    }

    public override List<string> GetHeaderValue()
    {
        if (_value == null)
            return [];

        return [_value.Render(RenderMode)];
    }

    public MailBoxHeader(string name)
        : base(name)
    {
    }
}
