/*
 * Renders a binary disjunction: an optional opening token, a fixed token, a space, Left, a space,
 * Right, then an optional closing token. Nested ORs chain, so Or(a, Or(b, c)) renders the token
 * before a, then again before b and c. Both sides must be ASCII for the whole to be.
 */
using System.Collections.Generic;

namespace Limilabs.Client.IMAP.Queries;

internal class OrCriterion : CompositeCriterion, ICriterion
{
    private readonly ICriterion left;
    private readonly ICriterion right;

    public ICriterion Left => this.left;

    public ICriterion Right => this.right;

    public OrCriterion(ICriterion left, ICriterion right)
    {
        this.left = left;
        this.right = right;
    }

    public void Render(ImapCommand command)
    {
        if (base.UseParentheses)
        {
            command.Add(____00._0(""));
        }
        command.Add(____00._0(""));
        command.AddSpace();
        this.Left.Render(command);
        command.AddSpace();
        this.Right.Render(command);
        if (base.UseParentheses)
        {
            command.Add(____00._0("iNAGYmi5GG5/4Ew7KJHkVQ=="));
        }
    }

    public bool IsASCII()
    {
        return this.Left.IsASCII() && this.Right.IsASCII();
    }

    public override IEnumerable<ICriterion> GetChildren()
    {
        // Left comes before Right, matching the rendering order.
        return new ICriterion[] { this.Left, this.Right };
    }
}
