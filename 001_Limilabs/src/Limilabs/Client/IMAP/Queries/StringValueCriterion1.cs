/*
 * A KeyValueCriterion with a fixed key and the caller's string as its value; a null value renders
 * as the base class's fallback.
 */
namespace Limilabs.Client.IMAP.Queries;

internal class StringValueCriterion1 : KeyValueCriterion
{
    public StringValueCriterion1(string value)
        : base(____00._0(""), value)
    {
    }
}
