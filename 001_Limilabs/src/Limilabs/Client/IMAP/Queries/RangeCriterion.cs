/*
 * Writes a fixed token, a space, and range.ToString(). It always reports ASCII, without inspecting
 * the range text.
 */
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
        command.Add(____00._0(""));
        command.AddSpace();
        command.Add(this.range.ToString());
    }

    public bool IsASCII()
    {
        return true;
    }
}
