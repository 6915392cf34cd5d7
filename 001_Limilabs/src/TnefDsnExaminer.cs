/*
 * Handles only delivery status parts flagged XTnef2Mime, the ones DsnExaminer skips. When such a
 * part lists recipients, each Delayed or Failed one becomes a result exactly as in DsnExaminer.
 * When it lists none, the part-level XTnef2MimeAction decides, and recipients are read from a
 * MimeTnef attachment through __00__00.
 */
using System.Collections.Generic;
using Limilabs.Mail;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;
using Limilabs.Mail.Tools;

class TnefDsnExaminer : ___00_0
{
	public List<BounceResult> Examine(IMail mail)
	{
        var results = new List<BounceResult>();

        foreach (MimeDeliveryStatusNotification status in mail.DeliveryStatuses)
        {
            if (!status.XTnef2Mime)
                continue;

            if (status.Recipients.Count > 0)
            {
                foreach (RecipientDeliveryStatusNotification recipient in status.Recipients)
                {
                    if (recipient.Action != DSNAction.Delayed &&
                        recipient.Action != DSNAction.Failed)
                    {
                        continue;
                    }

                    results.Add(new BounceResult
                    {
                        Recipient = recipient.OriginalRecipient ?? recipient.FinalRecipient,
                        Action = recipient.Action,
                        Status = recipient.Status,
                        Reason = recipient.DiagnosticCode
                    });
                }
            }
            else
            {
                if (status.XTnef2MimeAction != DSNAction.Delayed &&
                    status.XTnef2MimeAction != DSNAction.Failed)
                {
                    continue;
                }

                // The first MimeTnef attachment is used for every such part. A missing attachment
                // or a null result from _0() skips the part without adding anything.
                MimeData mimeData = mail.Attachments.Find(x => x is MimeTnef);
                if (mimeData == null)
                    continue;

                __00_0__ tnef = new __00__00(mimeData.GetMemoryStream())._0();
                if (tnef == null)
                    continue;

                // Keeps the entries whose _0 equals ___00_00_.__ and takes each recipient from the
                // cast member _0; these results carry the part-level action but no status or
                // reason.
                foreach (
                    __00__0_ address in
                        tnef.__00().FindAll(
                            x => x._0 == ___00_00_.__))
                {
                    results.Add(new BounceResult
                    {
                        Recipient = ((__00_0_0)address)._0,
                        Action = status.XTnef2MimeAction
                    });
                }
            }
        }

        return results;
	}
}
