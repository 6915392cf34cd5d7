/*
 * Builds one bounce result from field lines at the start of the body. The lines before a marker go
 * to __00_0_0__.____, and two field values become the recipient and reason. Once the subject and
 * TextData checks pass, exactly one result is added.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Limilabs.Mail;
using Limilabs.Mail.Tools;

class FieldsEmailExaminer : ___00_0
{
	public List<BounceResult> Examine(IMail mail)
	{
        var result = new List<BounceResult>();

        if (__0__00___._0(mail.Subject, ____00._0("")) && mail.TextData != null)
		{
            __00_0_0__ fields = __00_0_0__.____(new TextSectionReader(mail.Text).ReadUntil(____00._0("X3VyutdAWQDDdRRD/SPYjryR0RpWO30pkOAdyYQ3q4U=")));

		    result.Add(new BounceResult
		    {
		        Recipient = ExtractEmail(fields.___(____00._0(""))),
		        Reason = fields.___(____00._0(""))
		    });
        }

        return result;
	}

    /// <summary>
    /// Returns the named group when the EmailInText match succeeds; otherwise, including for null
    /// input, the value comes back unchanged.
    /// </summary>
    string ExtractEmail(string value)
    {
        if (value != null)
        {
            var match = BounceRegex.EmailInText.Match(value);
            if (match.Groups[____00._0("nmlygw10OOMPknBZTExqvw==")].Success)
            {
                return match.Groups[____00._0("nmlygw10OOMPknBZTExqvw==")].Value;
            }
        }

        return value;
    }
}
