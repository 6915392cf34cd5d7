/*
 * Renders a negation: an optional opening token, a fixed token, a space, the inner criterion, then
 * an optional closing token. The inner criterion alone decides IsASCII.
 */
using System.Collections.Generic;

namespace Limilabs.Client.IMAP.Queries;

internal class NotCriterion : CompositeCriterion, ICriterion
{
    private readonly ICriterion criterion;

    public ICriterion Criterion => this.criterion;

    public NotCriterion(ICriterion criterion)
    {
        this.criterion = criterion;
    }

    public void Render(ImapCommand command)
    {
        if (this.UseParentheses)
        {
            command.Add(____00._0(""));
        }
        command.Add(____00._0(""));
        command.AddSpace();
        this.Criterion.Render(command);
        if (this.UseParentheses)
        {
            command.Add(____00._0("iNAGYmi5GG5/4Ew7KJHkVQ=="));
        }
    }

    public bool IsASCII()
    {
        return this.Criterion.IsASCII();
    }

    public override IEnumerable<ICriterion> GetChildren()
    {
        // A one-element array lets SetParentheses and the renderer's walk reach the inner
        // criterion when it is composite.
        return new ICriterion[] { this.Criterion };
    }
}
