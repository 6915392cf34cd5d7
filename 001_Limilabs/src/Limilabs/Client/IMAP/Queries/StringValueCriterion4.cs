/*
 * A KeyValueCriterion pairing a fixed key with the caller's string value, null included.
 */
namespace Limilabs.Client.IMAP.Queries;

internal class StringValueCriterion4 : KeyValueCriterion
{
    public StringValueCriterion4(string value)
        : base(____00._0(""), value)
    {
    }
}
