/*
 * Prepares a criterion tree and renders it into an ImapCommand. Render passes Criterion through a
 * check, applies the wrapping-token policy chosen by ParenthesesMode, then delegates to the tree's
 * own Render. The policy writes UseParentheses flags into the tree itself. A tree rendered again,
 * or shared between renderers, keeps whichever flags were applied last.
 */
using System;

namespace Limilabs.Client.IMAP.Queries;

internal class CriterionRenderer
{
    private ICriterion criterion;
    private CriterionParenthesesMode parenthesesMode;

    public ICriterion Criterion
    {
        get => this.criterion;
        set => this.criterion = value;
    }

    public CriterionParenthesesMode ParenthesesMode
    {
        get => this.parenthesesMode;
        set => this.parenthesesMode = value;
    }

    /// <summary>
    /// Leaves Criterion null; it must be set before Render or IsASCII is called.
    /// </summary>
    public CriterionRenderer()
        : this(null)
    {
    }

    public CriterionRenderer(ICriterion criterion)
    {
        this.ParenthesesMode = CriterionParenthesesMode.OnNestedAnd;
        this.Criterion = criterion;
    }

    public void Render(ImapCommand command)
    {
        __0__00_00._0(this.Criterion, ____00._0(""));
        this.ApplyParentheses();
        this.Criterion.Render(command);
    }

    private void ApplyParentheses()
    {
        // A leaf at the root has no flags to set.
        if (this.Criterion is not CompositeCriterion composite)
        {
            return;
        }
        switch (this.ParenthesesMode)
        {
            case CriterionParenthesesMode.Never:
                composite.SetParentheses(false);
                return;
            case CriterionParenthesesMode.Always:
                composite.SetParentheses(true);
                return;
            case CriterionParenthesesMode.OnNestedAnd:
                // Clears the whole tree first, then wraps only AND nodes below the root. The root
                // itself is never wrapped, even when it is an AND.
                composite.SetParentheses(false);
                this.MarkNestedAnd(composite);
                return;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Walks downward until it meets an AND child. Setting true there reaches that AND's entire
    /// subtree, so composites nested inside it are wrapped too and the walk stops. For example,
    /// Or(Not(And(a, b)), c) wraps only the And and nothing inside it.
    /// </summary>
    private void MarkNestedAnd(CompositeCriterion composite)
    {
        foreach (var child in composite.GetChildren())
        {
            if (child is AndCriterion)
            {
                (child as CompositeCriterion).SetParentheses(true);
            }
            else if (child is CompositeCriterion)
            {
                this.MarkNestedAnd(child as CompositeCriterion);
            }
        }
    }

    public bool IsASCII()
    {
        __0__00_00._0(this.Criterion, ____00._0(""));
        return this.Criterion.IsASCII();
    }
}
