/*
 * Lets a ListID serve as a header value, delegating parsing to ListID.Parse and rendering to
 * ListID.Render with the header's RenderMode.
 */
using System;

namespace Limilabs.Mail.Headers;

[Serializable]
class ListIdHeader : Header<ListID>
{
    public ListIdHeader(string name) : base(name) {}

    protected override string Render()
    {
        return Value.Render(RenderMode);
    }

    protected override ListID Parse(string value)
    {
        return ListID.Parse(value);
    }
}
