/*
 * Turns the message's delivery status notification parts into bounce results, one per recipient
 * whose action is Delayed or Failed. Parts flagged XTnef2Mime are skipped here, and
 * TnefDsnExaminer handles only those, so each part is read by one of the two.
 */
using System.Collections.Generic;
using Limilabs.Mail;
using Limilabs.Mail.Tools;

class DsnExaminer : IBounceExaminer
{
	public List<BounceResult> Examine(IMail mail)
	{
        var results = new List<BounceResult>();

        foreach (Limilabs.Mail.MIME.MimeDeliveryStatusNotification status in mail.DeliveryStatuses)
	    {
            if (status.XTnef2Mime)
	        {
	            continue;
	        }

            foreach (Limilabs.Mail.MIME.RecipientDeliveryStatusNotification recipient in status.Recipients)
            {
                if (recipient.Action != Limilabs.Mail.Headers.DSNAction.Delayed &&
                    recipient.Action != Limilabs.Mail.Headers.DSNAction.Failed)
                {
                    continue;
                }

                // The original recipient is preferred, and the final recipient is used only when
                // the original is null.
                results.Add(new BounceResult {
                    Recipient = recipient.OriginalRecipient ?? recipient.FinalRecipient,
                    Action = recipient.Action,
                    Status = recipient.Status,
                    Reason = recipient.DiagnosticCode
                });
            }
	    }

        return results;
	}
}
