/*
 * Fixed key with the given string as value; null is handled by KeyValueCriterion.Render.
 */
namespace Limilabs.Client.IMAP.Queries;

internal class StringValueCriterion5 : KeyValueCriterion
{
    public StringValueCriterion5(string value)
        : base(____00._0(""), value)
    {
    }
}
