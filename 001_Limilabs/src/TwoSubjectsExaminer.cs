/*
 * Accepts the message when __0__00___.__ passes the subject for either of two values. If TextData
 * is present, it reads body lines up to a marker and returns the first BounceRegex.EmailGroup
 * named-group match as the single recipient.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Limilabs.Mail;
using Limilabs.Mail.Tools;

class TwoSubjectsExaminer : ___00_0
{
	public List<BounceResult> Examine(IMail mail)
    {
        var result = new List<BounceResult>();

        // The || short-circuits, so the second subject check runs only when the first one fails.
        if (
            __0__00___.__(mail.Subject, ____00._0("u+cdzOkUM7bMld6FZCH8VhD1BofjmAa8DV1HRCGeSOE=")) ||
            __0__00___.__(mail.Subject, ____00._0("")))
        {
            if (mail.TextData != null)
            {
                List<string> lines = new TextSectionReader(mail.Text).ReadUntil(____00._0(""));

                foreach (var line in lines)
                {
                    var match = BounceRegex.EmailGroup.Match(line);
                    if (!match.Groups[____00._0("nmlygw10OOMPknBZTExqvw==")].Success)
                    {
                        continue;
                    }

                    result.Add(new BounceResult
                    {
                        Recipient = match.Groups[____00._0("nmlygw10OOMPknBZTExqvw==")].Value
                    });
                    break;
                }
            }
        }

        return result;
	}
}
