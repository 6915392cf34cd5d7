/*
 * Renders a date search term: the keyword, a space, then the date in a fixed format string under
 * the invariant culture, so the output does not vary with the current thread's culture.
 */
using Limilabs.Mail.Headers;

using System;
using System.Globalization;

namespace Limilabs.Client.IMAP.Queries;

internal class DateCriterion : ICriterion
{
    private readonly string keyword;
    private readonly DateTime date;

    public DateCriterion(string keyword, DateTime date)
    {
        this.keyword = keyword;
        this.date = date;
    }

    public void Render(ImapCommand command)
    {
        command.Add(this.keyword);
        command.AddSpace();
        command.Add(this.date.ToString(____00._0("PhIl0vxnyPmZZRBYF0ulMg=="), CultureInfo.InvariantCulture));
    }

    public bool IsASCII()
    {
        // Only the keyword is checked; the formatted date text is not.
        return MailAddress.IsAscii(this.keyword);
    }
}
