/*
 * Fixed key with the caller's string as value; null falls back as in KeyValueCriterion.
 */
namespace Limilabs.Client.IMAP.Queries;

internal class StringValueCriterion2 : KeyValueCriterion
{
    public StringValueCriterion2(string value)
        : base(____00._0(""), value)
    {
    }
}
