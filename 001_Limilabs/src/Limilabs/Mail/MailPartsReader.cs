/*
 * Turns a parsed MIME tree into an InternalMail in three passes that share the reader's fields.
 * ProcessBody walks the body structure to choose the text, HTML and RTF bodies and any further
 * visual alternatives, and records each part it consumes in mimeDatas. CollectParts then visits
 * every leaf and sends each part not yet recorded to AddPart, which files it as an attachment,
 * appointment, vCard, read receipt or delivery status. Last, UUE blocks may be cut out of the
 * chosen text body. The order matters: CollectParts relies on mimeDatas from the body pass, and
 * ExtractUue reads the TextData the earlier passes set.
 */
namespace Limilabs.Mail
{
    using Limilabs.Mail.BusinessCard;
    using Limilabs.Mail.Headers;
    using Limilabs.Mail.MIME;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class MailPartsReader
    {
        /// <summary>
        /// Mail being filled; set by Build and written by every Process and Add method, so one
        /// reader handles one Build at a time.
        /// </summary>
        private InternalMail mail;
        /// <summary>
        /// Parts already used as body or alternative during ProcessBody; CollectParts skips them so
        /// they are not added again as attachments.
        /// </summary>
        private List<MimeData> mimeDatas;
        /// <summary>
        /// Flags deciding whether TNEF, BinHex, AppleSingle and UUE content is unpacked; a default
        /// instance is created in the constructor.
        /// </summary>
        private MimeConfiguration configuration;

        public MimeConfiguration MimeConfiguration
        {
            get { return this.configuration; }
            set { this.configuration = value; }
        }

        public MailPartsReader()
        {
            this.MimeConfiguration = new MimeConfiguration();
        }

        /// <summary>
        /// Wraps the document and returns the mail the other overload stores in the field.
        /// </summary>
        public InternalMail Build(MimeDocument document)
        {
            Build(new InternalMail(document));
            return mail;
        }

        /// <summary>
        /// Resets mimeDatas on every call, so parts recorded by an earlier build do not hide parts
        /// of this one.
        /// </summary>
        public void Build(InternalMail parsedMail)
        {
            mail = parsedMail;
            mimeDatas = new List<MimeData>();

            MimeBase document = mail.Document.Root;
            // Must run before CollectParts, which reads what this pass recorded.
            ProcessBody(document);
            CollectParts(document);

            // Runs last because it reads the TextData chosen by the passes above.
            if (MimeConfiguration.ProcessUueAutomatically)
            {
                ExtractUue();
            }
        }

        /// <summary>
        /// Routes one body candidate. Parts with attachment disposition are ignored and not
        /// recorded, which leaves them for CollectParts. The cast to MimeText means plain, untyped,
        /// HTML and RTF parts must be MimeText instances.
        /// </summary>
        private void ProcessData(MimeData data)
        {
            if (data.ContentDisposition.Value == MimeDisposition.Attachment)
                return;

            // A part with no content type is treated as plain text. The first such part becomes
            // TextData and later ones are kept as visual alternatives; the HTML and RTF branches
            // below follow the same rule.
            if (data.ContentType == ContentType.TextPlain || data.ContentType == null)
            {
                mimeDatas.Add(data);
                if (mail.TextData == null)
                    mail.TextData = (MimeText)data;
                else
                    mail.PlusVisualAlternative(data);
                return;
            }

            if (data.ContentType == ContentType.TextHtml)
            {
                mimeDatas.Add(data);
                if (mail.HtmlData == null)
                    mail.HtmlData = (MimeText)data;
                else
                    mail.PlusVisualAlternative(data);
                return;
            }

            if (ContentType.IsRtf(data.ContentType))
            {
                mimeDatas.Add(data);
                if (mail.RtfData == null)
                    mail.RtfData = (MimeText)data;
                else
                    mail.PlusVisualAlternative(data);
                return;
            }

            // Recorded here, so the later pass will not also list this calendar as an attachment.
            // Its appointment is still extracted, and the part is shown as an alternative.
            if (data is MimeCalendar)
            {
                mimeDatas.Add(data);
                Appointments.Appointment appointment = ((MimeCalendar)data).GetAppointment();
                if (appointment != null)
                {
                    mail.AppendAppointment(appointment);
                }

                mail.PlusVisualAlternative(data);
                return;
            }

            if (data is MimeVCard)
            {
                mimeDatas.Add(data);
                VCard vcard = ((MimeVCard)data).VCard;
                if (vcard != null)
                {
                    mail.AppendVCard(vcard);
                }

                mail.PlusVisualAlternative(data);
                return;
            }

            // With automatic TNEF handling the part is left unrecorded on purpose, so CollectParts
            // passes it to AddPart and AddTnef unpacks it.
            if (data is MimeMsTnef)
            {
                if (MimeConfiguration.ProcessTnefAutomatically)
                    return;

                mimeDatas.Add(data);
                mail.PlusVisualAlternative(data);
                return;
            }

            // Recorded either way. With automatic handling the decoded inner data becomes the
            // alternative instead of the wrapper, and nothing is added if decoding yields null.
            if (data is MimeBinHex)
            {
                mimeDatas.Add(data);
                if (MimeConfiguration.ProcessBinHexAutomatically)
                    AddBinHexAlternative((MimeBinHex)data);
                else
                    mail.PlusVisualAlternative(data);
                return;
            }

            if (data is MimeAppleSingle)
            {
                mimeDatas.Add(data);
                if (MimeConfiguration.ProcessAppleAutomatically)
                    AddAppleAlternative((MimeAppleSingle)data);
                else
                    mail.PlusVisualAlternative(data);
                return;
            }

            // Any other data type is recorded and kept as a visual alternative.
            mimeDatas.Add(data);
            mail.PlusVisualAlternative(data);
        }

        /// <summary>
        /// Scans the parts in order until the first related part, alternative or non-attachment
        /// data part, handles it and stops. A nested mixed part is processed and the scan then goes
        /// on to later siblings.
        /// </summary>
        private void ProcessMixed(MimeMixed mixed)
        {
            foreach (MimeBase mb in mixed.Parts)
            {
                if (mb is MimeRelated)
                {
                    ProcessRelated((MimeRelated)mb);
                    return;
                }

                if (mb is MimeMixed)
                {
                    ProcessMixed((MimeMixed)mb);
                }

                if (mb is MimeAlternative)
                {
                    ProcessAlternative((MimeAlternative)mb);
                    return;
                }

                if (mb is MimeData)
                {
                    if (mb.ContentDisposition.Value != MimeDisposition.Attachment)
                    {
                        ProcessData((MimeData)mb);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike mixed, every part is processed, so each alternative is either chosen as a body or
        /// kept as a visual alternative. Anything that is not a multipart is cast to MimeData.
        /// </summary>
        private void ProcessAlternative(MimeAlternative alternative)
        {
            foreach (MimeBase mb in alternative.Parts)
            {
                if (mb is MimeMultipart)
                    ProcessMultipart((MimeMultipart)mb);
                else
                    ProcessData((MimeData)mb);
            }
        }

        /// <summary>
        /// Only the root of a related part is treated as body. Its other members stay unrecorded
        /// and are picked up later by CollectParts.
        /// </summary>
        private void ProcessRelated(MimeRelated related)
        {
            MimeBase root = related.Root;
            if (root is MimeAlternative)
            {
                ProcessAlternative((MimeAlternative)root);
                return;
            }

            if (root is MimeData)
                ProcessData((MimeData)root);
        }

        /// <summary>
        /// Same first-match scan as ProcessMixed, without the nested-mixed case.
        /// </summary>
        private void ProcessMultipart(MimeMultipart multipart)
        {
            foreach (MimeBase mb in multipart.Parts)
            {
                if (mb is MimeRelated)
                {
                    ProcessRelated((MimeRelated)mb);
                    return;
                }

                if (mb is MimeAlternative)
                {
                    ProcessAlternative((MimeAlternative)mb);
                    return;
                }

                if (mb is MimeData)
                {
                    if (mb.ContentDisposition.Value != MimeDisposition.Attachment)
                    {
                        ProcessData((MimeData)mb);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Only the signed content is searched for a body; the signature part is left to
        /// CollectParts.
        /// </summary>
        private void ProcessSigned(MimeSigned signed)
        {
            if (signed.SignedPart != null)
                ProcessBody(signed.SignedPart);
        }

        /// <summary>
        /// Only the report's description is treated as body; its remaining parts are collected
        /// later.
        /// </summary>
        private void ProcessReport(MimeReport report)
        {
            if (report.Description != null)
                ProcessBody(report.Description);
        }

        /// <summary>
        /// Dispatches on the part's runtime type. The specific multipart types are tested before
        /// the general one; CollectMultipart's cast shows that at least MimeReport is a
        /// MimeMultipart, so moving the last branch up would send reports down the generic path.
        /// </summary>
        private void ProcessBody(MimeBase part)
        {
            if (part is MimeData)
            {
                ProcessData((MimeData)part);
                return;
            }
            if (part is MimeAlternative)
            {
                ProcessAlternative((MimeAlternative)part);
                return;
            }
            if (part is MimeRelated)
            {
                ProcessRelated((MimeRelated)part);
                return;
            }
            if (part is MimeMixed)
            {
                ProcessMixed((MimeMixed)part);
                return;
            }
            if (part is MimeSigned)
            {
                ProcessSigned((MimeSigned)part);
                return;
            }
            if (part is MimeReport)
            {
                ProcessReport((MimeReport)part);
                return;
            }
            // Fallback for multiparts without a dedicated handler.
            if (part is MimeMultipart)
            {
                ProcessMultipart((MimeMultipart)part);
            }
        }

        /// <summary>
        /// Linear lookup in the recorded list, done once per leaf in CollectParts.
        /// </summary>
        private bool IsProcessed(MimeData data)
        {
            return mimeDatas.Contains(data);
        }

        /// <summary>
        /// Depth-first walk over the whole tree. Any part that is not a multipart is cast to
        /// MimeData, and only parts not recorded during the body pass are added.
        /// </summary>
        private void CollectParts(MimeBase part)
        {
            if (part is MimeMultipart)
            {
                CollectMultipart((MimeMultipart)part);
            }
            else
            {
                MimeData data = (MimeData)part;
                if (!IsProcessed(data))
                    AddPart(data);
            }
            // Called once for each visited part, after its subtree has been handled.
            ProcessingGuard.Check();
        }

        /// <summary>
        /// Reports are walked through CollectReport; every other multipart has all its children
        /// collected in order.
        /// </summary>
        private void CollectMultipart(MimeMultipart multipart)
        {
            if (multipart is MimeReport)
            {
                CollectReport((MimeReport)multipart);
                return;
            }

            foreach (MimeBase mb in multipart.Parts)
                CollectParts(mb);
        }

        private void CollectReport(MimeReport report)
        {
            foreach (MimeBase mb in report.Parts)
                CollectParts(mb);
        }

        /// <summary>
        /// The container types are unpacked only when their configuration flag is set; otherwise
        /// they fall through to the later branches or to a plain attachment. Calendars, vCards,
        /// read receipts and delivery statuses are kept as attachments and also added to their own
        /// collections.
        /// </summary>
        private void AddPart(MimeData data)
        {
            if ((data is MimeMsTnef) && (MimeConfiguration.ProcessTnefAutomatically))
                AddTnef((MimeMsTnef)data);
            else if ((data is MimeBinHex) && (MimeConfiguration.ProcessBinHexAutomatically))
                AddBinHexAttachment((MimeBinHex)data);
            else if ((data is MimeAppleSingle) && (MimeConfiguration.ProcessAppleAutomatically))
                AddAppleAttachment((MimeAppleSingle)data);
            else if (data is MimeCalendar)
                AddCalendar((MimeCalendar)data);
            else if (data is MimeVCard)
                AddVCard((MimeVCard)data);
            else if (data is MimeMessageDispositionNotification)
                AddReadReceipt((MimeMessageDispositionNotification)data);
            else if (data is MimeDeliveryStatusNotification)
                AddDeliveryStatus((MimeDeliveryStatusNotification)data);
            else mail.AppendAttachment(data);
        }

        /// <summary>
        /// The part is always an attachment; an appointment is added only when one can be read from
        /// it.
        /// </summary>
        private void AddCalendar(MimeCalendar calendar)
        {
            mail.AppendAttachment(calendar);
            if (calendar.GetAppointment() != null)
                mail.AppendAppointment(calendar.GetAppointment());
        }

        /// <summary>
        /// The part is always an attachment; the parsed card is added only when it is not null.
        /// </summary>
        private void AddVCard(MimeVCard vcard)
        {
            mail.AppendAttachment(vcard);
            if (vcard.VCard != null)
                mail.AppendVCard(vcard.VCard);
        }

        /// <summary>
        /// Stored both as an attachment and as a read receipt.
        /// </summary>
        private void AddReadReceipt(MimeMessageDispositionNotification notification)
        {
            mail.AppendAttachment(notification);
            mail.AppendReadReceipt(notification);
        }

        /// <summary>
        /// Stored both as an attachment and as a delivery status.
        /// </summary>
        private void AddDeliveryStatus(MimeDeliveryStatusNotification notification)
        {
            mail.AppendAttachment(notification);
            mail.AppendDeliveryStatus(notification);
        }

        /// <summary>
        /// Only the unpacked inner data is attached; if unpacking yields null, nothing is added and
        /// the wrapper is dropped.
        /// </summary>
        private void AddAppleAttachment(MimeAppleSingle apple)
        {
            MimeData realData = apple.GetRealData();
            if (realData != null)
            {
                mail.AppendAttachment(realData);
            }
        }

        /// <summary>
        /// Body-pass counterpart of AddAppleAttachment: the unpacked data becomes a visual
        /// alternative, or nothing is added when it is null.
        /// </summary>
        private void AddAppleAlternative(MimeAppleSingle apple)
        {
            MimeData data = apple.GetRealData();
            if (data != null)
            {
                mail.PlusVisualAlternative(data);
            }
        }

        /// <summary>
        /// Only the decoded inner data is attached; a null result adds nothing.
        /// </summary>
        private void AddBinHexAttachment(MimeBinHex binHex)
        {
            MimeData data = binHex.GetRealData();
            if (data != null)
            {
                mail.AppendAttachment(data);
            }
        }

        /// <summary>
        /// Body-pass counterpart of AddBinHexAttachment, used when the BinHex part sits in the body
        /// structure.
        /// </summary>
        private void AddBinHexAlternative(MimeBinHex binHex)
        {
            MimeData data = binHex.GetRealData();
            if (data != null)
            {
                mail.PlusVisualAlternative(data);
            }
        }

        /// <summary>
        /// Unpacks a TNEF part into attachments, calendars, body texts and notifications.
        /// </summary>
        private void AddTnef(MimeMsTnef tnef)
        {
            foreach (MimeData md in tnef.GetAttachments())
            {
                mail.AppendAttachment(md);
            }

            foreach (MimeCalendar cal in tnef.GetCalendars())
            {
                mail.AppendAttachment(cal);
                mail.AppendAppointment(cal.GetAppointment());
            }

            // The TNEF message class is copied onto the mail unconditionally.
            mail.XTnef2MimeMessageClass = tnef.MessageClass;

            // Each TNEF body fills its slot only when the MIME body pass left it empty, so bodies
            // from ordinary MIME parts take precedence.
            if (mail.RtfData == null)
                mail.RtfData = tnef.GetRtf();

            if (mail.TextData == null)
                mail.TextData = tnef.GetText();

            if (mail.HtmlData == null)
                mail.HtmlData = tnef.GetHtml();

            // A read receipt is added only if none with the same original message ID exists, since
            // the same receipt may also have arrived as its own MIME part.
            MimeMessageDispositionNotification dsn = tnef.GetDispositionNotification();
            if (dsn != null)
            {
                // Duplicates are matched on OriginalMessageID alone.
                bool dsnFound = mail.ReadReceipts.Any(x => x.OriginalMessageID == dsn.OriginalMessageID);
                if (!dsnFound)
                {
                    mail.AppendReadReceipt(dsn);
                }
            }


            // A delivery status is deduplicated the same way, matched on FirstRecipient.
            MimeDeliveryStatusNotification mdn = tnef.GetDeliveryStatus();
            if (mdn != null)
            {
                bool mdnFound = mail.DeliveryStatuses.Any(x => x.FirstRecipient == mdn.FirstRecipient);
                if (!mdnFound)
                {
                    mail.AppendDeliveryStatus(mdn);
                }
            }
        }

        /// <summary>
        /// Looks only at the chosen plain-text body; HTML and RTF are not searched.
        /// </summary>
        private void ExtractUue()
        {
            UueExtractor ue = new UueExtractor
            {
                RemoveInlined = MimeConfiguration.RemoveInlinedUue
            };

            // With RemoveInlinedUue set, the extractor also rewrites TextData's text without the
            // UUE blocks.
            List<MimeData> uueList = ue.Extract(mail.TextData);
            foreach (MimeData md in uueList)
            {
                // Extracted parts go through AppendExtractedAttachment rather than
                // AppendAttachment.
                mail.AppendExtractedAttachment(md);
            }
        }
    }
}
