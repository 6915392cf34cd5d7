/*
 * Writes a fixed token and a space, then delegates to an inner KeyValueCriterion, whose
 * constructor check applies to key. IsASCII also defers to it.
 */
namespace Limilabs.Client.IMAP.Queries;

internal class PrefixedCriterion : ICriterion
{
    private readonly KeyValueCriterion inner;

    public PrefixedCriterion(string key, string value)
    {
        this.inner = new KeyValueCriterion(key, value);
    }

    public void Render(ImapCommand command)
    {
        command.Add(____00._0("5no0VuSZSIZAJQda7rkR5w=="));
        command.AddSpace();
        this.inner.Render(command);
    }

    public bool IsASCII()
    {
        return this.inner.IsASCII();
    }
}
