/*
 * When __0__00___.__ accepts the subject, walks the entries from __00_0_0__.___0 over the body.
 * Each entry whose __0__ text matches BounceRegex.EmailInLine adds a result with the reason from
 * _0(); unlike the single-address examiners it never stops early.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Limilabs.Mail;
using Limilabs.Mail.Tools;

class LineEntriesExaminer : ___00_0
{
    public System.Collections.Generic.List<BounceResult> Examine(IMail mail)
	{
		var results = new System.Collections.Generic.List<BounceResult>();

		if (__0__00___.__(mail.Subject, ____00._0("")))
		{
			foreach (var line in __00_0_0__.___0(mail.Text))
			{
				var match = BounceRegex.EmailInLine.Match(line.__0__);
                if (match.Groups[____00._0("nmlygw10OOMPknBZTExqvw==")].Success)
				{
					results.Add(new BounceResult
                    {
                        Recipient = match.Groups[____00._0("nmlygw10OOMPknBZTExqvw==")].Value,
                        Reason = line._0()
                    });
				}
			}
		}

		return results;
	}
}
