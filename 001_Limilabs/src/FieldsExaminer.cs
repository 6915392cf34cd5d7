/*
 * When __0__00___._0 accepts the subject, reads body lines up to a marker into __00_0_0__.____ and
 * always adds one result from two field values; unlike FieldsEmailExaminer it has no TextData
 * check and takes the recipient value as is.
 */
using Limilabs.Mail;
using Limilabs.Mail.Tools;

class FieldsExaminer : ___00_0
{
	public System.Collections.Generic.List<BounceResult> Examine(IMail mail)
	{
        var results = new System.Collections.Generic.List<BounceResult>();
        if (__0__00___._0(mail.Subject, ____00._0("")))
        {
            __00_0_0__ fields = __00_0_0__.____(new TextSectionReader(mail.Text).ReadUntil(____00._0("+Q2xDUcVLVXeodH/S4ejfA==")));
            results.Add(new BounceResult {
                Recipient = fields.___(____00._0("")),
                Reason = fields.___(____00._0(""))
            });
        }

        return results;
	}
}
