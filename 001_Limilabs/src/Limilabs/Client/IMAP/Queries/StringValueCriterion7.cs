/*
 * Fixed key plus the caller's string value; null renders as the base class's fallback argument.
 */
namespace Limilabs.Client.IMAP.Queries;

internal class StringValueCriterion7 : KeyValueCriterion
{
    public StringValueCriterion7(string value)
        : base(____00._0(""), value)
    {
    }
}
