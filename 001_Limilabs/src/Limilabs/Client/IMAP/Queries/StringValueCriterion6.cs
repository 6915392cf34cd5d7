/*
 * A KeyValueCriterion with its own fixed key and the caller's string; a null value uses the base
 * fallback.
 */
namespace Limilabs.Client.IMAP.Queries;

internal class StringValueCriterion6 : KeyValueCriterion
{
    public StringValueCriterion6(string value)
        : base(____00._0("u3GOhWIXXOv4OH4JoFRSMA=="), value)
    {
    }
}
