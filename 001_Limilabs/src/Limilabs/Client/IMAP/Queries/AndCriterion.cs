/*
 * Renders a conjunction: every child criterion in list order, separated by single spaces, wrapped
 * in fixed opening and closing tokens when UseParentheses is set. The whole is ASCII only if every
 * child is.
 */
using System.Collections;
using System.Collections.Generic;

namespace Limilabs.Client.IMAP.Queries;

internal class AndCriterion : CompositeCriterion, ICriterion
{
    private readonly List<ICriterion> criteria;

    public List<ICriterion> Criteria => this.criteria;

    public AndCriterion(params ICriterion[] criteria)
    {
        this.criteria = new List<ICriterion>(criteria);
    }

    public void Render(ImapCommand command)
    {
        if (this.UseParentheses)
        {
            command.Add(____00._0(""));
        }
        // No space follows the last child, so children A, B, C render as "A B C"; an empty list
        // renders only the optional wrapping tokens.
        for (var index = 0; index < this.Criteria.Count; index++)
        {
            this.Criteria[index].Render(command);
            if (index != this.Criteria.Count - 1)
            {
                command.AddSpace();
            }
        }
        if (this.UseParentheses)
        {
            command.Add(____00._0("iNAGYmi5GG5/4Ew7KJHkVQ=="));
        }
    }

    public bool IsASCII()
    {
        // An empty list returns true, since TrueForAll holds vacuously.
        return this.Criteria.TrueForAll(x => x.IsASCII());
    }

    public override IEnumerable<ICriterion> GetChildren()
    {
        return this.Criteria;
    }
}
