/*
 * Renders a flag search term. Flag.Star is rejected in the constructor with ArgumentException.
 * System flags are written directly by name. Any other flag is written as a KeyValueCriterion with
 * a fixed key and the flag's name as value.
 */
using Limilabs.Mail.Headers;

using System;

namespace Limilabs.Client.IMAP.Queries;

internal class FlagCriterion : ICriterion
{
    private readonly Flag flag;

    public FlagCriterion(Flag flag)
    {
        if (flag == Flag.Star)
        {
            throw new ArgumentException(____00._0(""));
        }
        this.flag = flag;
    }

    public void Render(ImapCommand command)
    {
        if (!this.flag.IsSystemFlag)
        {
            new KeyValueCriterion(____00._0(""), this.flag.Name).Render(command);
            return;
        }
        command.AddArgument(this.flag.Name);
    }

    public bool IsASCII()
    {
        return MailAddress.IsAscii(this.flag.Name);
    }
}
