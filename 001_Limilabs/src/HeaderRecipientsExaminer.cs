/*
 * Reads recipients from a header of the root MIME entity: each unfolded value is split on commas,
 * and every trimmed, non-empty piece becomes its own result without any address validation.
 */
using System.Collections.Generic;
using Limilabs.Mail;
using Limilabs.Mail.Tools;

class HeaderRecipientsExaminer : ___00_0
{
	public List<BounceResult> Examine(IMail mail)
	{
        var result = new List<BounceResult>();

        var values = mail.Document.Root.Headers.GetUnfoldedValues(____00._0(""));
        foreach (var value in values)
        {
            var fields = value.Split(',');

            foreach (var field in fields)
            {
                var address = field.Trim();

                // This skip handles trailing or doubled commas, so "a@x, ,b@y" yields two results.
                if (string.IsNullOrEmpty(address))
                {
                    continue;
                }

                result.Add(new BounceResult
                {
                    Recipient = address
                });
            }
        }

        return result;
	}
}
