/*
 * Base for criteria that contain other criteria. SetParentheses stores the flag on this node, then
 * pushes the same value down through GetChildren to every composite descendant, recursively.
 */
using System.Collections.Generic;

namespace Limilabs.Client.IMAP.Queries;

internal abstract class CompositeCriterion
{
    private bool useParentheses;

    public bool UseParentheses
    {
        get => this.useParentheses;
        set => this.useParentheses = value;
    }

    public abstract IEnumerable<ICriterion> GetChildren();

    public void SetParentheses(bool useParentheses)
    {
        this.UseParentheses = useParentheses;
        foreach (var child in GetChildren())
        {
            this.ApplyToChild(child);
        }
    }

    private void ApplyToChild(ICriterion child)
    {
        // Leaf children have no flag, so they are skipped.
        if (child is CompositeCriterion composite)
        {
            composite.SetParentheses(this.UseParentheses);
        }
    }
}
