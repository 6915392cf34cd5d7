/*
 * Finds a bounced recipient by scanning every body line for an address, but only when
 * __0__00___.__ accepts the subject; the returned list holds at most one entry.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Limilabs.Mail;
using Limilabs.Mail.Tools;

class AllLinesExaminer : ___00_0
{
    public System.Collections.Generic.List<BounceResult> Examine(IMail mail)
    {
        if (__0__00___.__(mail.Subject, ____00._0("")))
        {
            return FindRecipient(mail);
        }

        return new System.Collections.Generic.List<BounceResult>();
    }

    /// <summary>
    /// Stops at the first line whose BounceRegex.Email match has the named group, so later
    /// addresses are never reported; an empty list means no line matched.
    /// </summary>
    static System.Collections.Generic.List<BounceResult> FindRecipient(IMail mail)
    {
        var results = new System.Collections.Generic.List<BounceResult>();
        var lines = ___00_0___.__0(mail.Text);

        foreach (var line in lines)
        {
            var match = BounceRegex.Email.Match(line);
            if (!match.Groups[____00._0("nmlygw10OOMPknBZTExqvw==")].Success)
            {
                continue;
            }

            results.Add(new BounceResult
            {
                Recipient = match.Groups[____00._0("nmlygw10OOMPknBZTExqvw==")].Value
            });
            break;
        }

        return results;
    }
}
