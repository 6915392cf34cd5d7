/*
 * Fixed key plus the caller's string; a null value takes the base class's fallback argument.
 */
namespace Limilabs.Client.IMAP.Queries;

internal class StringValueCriterion3 : KeyValueCriterion
{
    public StringValueCriterion3(string value)
        : base(____00._0(""), value)
    {
    }
}
