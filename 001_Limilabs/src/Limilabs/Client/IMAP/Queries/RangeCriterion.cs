using System;

namespace Limilabs.Client.IMAP.Queries;

internal class RangeCriterion : ICriterion
{
    private readonly Range range;

    internal RangeCriterion(Range range)
    {
        this.range = range;
    }

    public void Render(ImapCommand command)
    {
        command._0(____00._0(""));
        command.__();
        command._0(this.range.Render());
    }

    public bool IsASCII()
    {
        return true;
    }
}
