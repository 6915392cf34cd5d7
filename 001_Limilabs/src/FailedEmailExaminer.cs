/*
 * Reports one failed recipient from a plain-text bounce: the subject must pass __0__00___._0 and
 * text data must exist. Body lines are then read up to a marker, and the first line with a
 * BounceRegex.Email named-group match becomes the recipient.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Limilabs.Mail;
using Limilabs.Mail.Tools;

class FailedEmailExaminer : ___00_0
{
    public System.Collections.Generic.List<BounceResult> Examine(IMail mail)
    {
        var result = new System.Collections.Generic.List<BounceResult>();

        if (__0__00___._0(mail.Subject, ____00._0("")) && mail.TextData != null)
        {
            List<string> lines = new TextSectionReader(mail.Text).ReadUntil(____00._0(""));

            foreach (var line in lines)
            {
                var match = BounceRegex.Email.Match(line);
                if (!match.Groups[____00._0("nmlygw10OOMPknBZTExqvw==")].Success)
                {
                    continue;
                }

                result.Add(new BounceResult
                {
                    Action = Limilabs.Mail.Headers.DSNAction.Failed,
                    Recipient = match.Groups[____00._0("nmlygw10OOMPknBZTExqvw==")].Value
                });
                // Only the first match is kept, so a bounce naming several addresses still yields
                // a single result with the Failed action.
                break;
            }
        }

        return result;
    }
}
