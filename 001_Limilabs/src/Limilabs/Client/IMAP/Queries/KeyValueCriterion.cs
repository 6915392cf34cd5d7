/*
 * Renders a key, a space, and then a value, each through AddArgument. A null value is replaced by
 * a fixed fallback argument, and it also counts as ASCII, so only the key is then checked.
 */
using Limilabs.Mail.Headers;

namespace Limilabs.Client.IMAP.Queries;

internal class KeyValueCriterion : ICriterion
{
    private readonly string key;
    private readonly string value;

    public KeyValueCriterion(string key, string value)
    {
        hz.awe(key, ____00._0(""));
        this.key = key;
        this.value = value;
    }

    public void Render(ImapCommand command)
    {
        command.AddArgument(this.key);
        command.AddSpace();
        if (this.value == null)
        {
            command.AddArgument(____00._0(""));
            return;
        }
        command.AddArgument(this.value);
    }

    public bool IsASCII()
    {
        return MailAddress.IsAscii(this.key) && (this.value == null || MailAddress.IsAscii(this.value));
    }
}
