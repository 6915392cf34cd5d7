/*
 * A KeyValueCriterion whose key is fixed and whose value is the given long converted with
 * ToString().
 */
namespace Limilabs.Client.IMAP.Queries;

internal class NumberValueCriterion1 : KeyValueCriterion
{
    public NumberValueCriterion1(long value)
        : base(____00._0(""), value.ToString())
    {
    }
}
