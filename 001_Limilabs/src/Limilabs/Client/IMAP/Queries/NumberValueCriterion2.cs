/*
 * Same pattern: a fixed key with the given long converted by ToString() as its value.
 */
namespace Limilabs.Client.IMAP.Queries;

internal class NumberValueCriterion2 : KeyValueCriterion
{
    public NumberValueCriterion2(long value)
        : base(____00._0(""), value.ToString())
    {
    }
}
