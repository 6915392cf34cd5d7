namespace Limilabs.Client.IMAP.Queries;

internal class KeyValueCriterion : ICriterion
{
    private readonly string key;
    private readonly string value;

    public KeyValueCriterion(string key, string value)
    {
        __0__00_00.__00(key, ____00._0(""));
        this.key = key;
        this.value = value;
    }

    public void Render(ImapCommand command)
    {
        command.__0(this.key);
        command.__();
        if (this.value == null)
        {
            command.__0(____00._0(""));
            return;
        }
        command.__0(this.value);
    }

    public bool IsASCII()
    {
        return __0____0_0.___0(this.key) && (this.value == null || __0____0_0.___0(this.value));
    }
}
