using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Limilabs.Mail.Appointments;
using Limilabs.Mail.BusinessCard;
using Limilabs.Mail.DKIM;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail
{
    /// <summary>
    /// The library's mail: each property is a header object bound to the root part's headers, so
    /// a parsed message reads its fields and a built one writes them. Its parts are sorted once
    /// the document is read: the text, HTML and RTF bodies, visuals (parts shown inline),
    /// alternatives (other views of the body) and non-visuals (attachments).
    /// </summary>
    [Serializable]
    internal class InternalMail : IMail
    {
        private MimeDocument _document;
        private StringHeaderCollection _subject;
        private Date _date;
        private ContentIdCollection _messageId;
        private ContentIdCollection _inReplyTo;
        private MessageIdsHeader _references;
        private MailBoxesHeader _from;
        private MailBoxHeader _sender;
        private MailAddressHeader _to;
        private MailAddressHeader _cc;
        private MailAddressHeader _bcc;
        private MailAddressHeader _replyTo;
        private MailBoxesHeader _notificationTo;
        private MailBoxesHeader _xConfirmReadingTo;
        private MailBoxesHeader _returnReceiptTo;
        private Importance _importance;
        private Priority _priority;
        private XPriorityHeader _xPriority;
        private Sensitivity _sensitivity;
        private readonly MimeDataCollection _visuals = new MimeDataCollection();
        private readonly MimeDataCollection _nonVisuals = new MimeDataCollection();
        private readonly MimeDataCollection _alternatives = new MimeDataCollection();
        private readonly List<Appointment> _appointments = new List<Appointment>();
        private readonly List<MimeMessageDispositionNotification> _readReceipts = new List<MimeMessageDispositionNotification>();
        private readonly List<MimeDeliveryStatusNotification> _deliveryStatuses = new List<MimeDeliveryStatusNotification>();
        private readonly List<VCard> _vCards = new List<VCard>();

        public InternalMail(MimeDocument document)
        {
            BindDocument(document);
        }

        /// <summary>
        /// How the parts are read (see ReadParts).
        /// </summary>
        [field: NonSerialized]
        internal MimeConfiguration MimeConfiguration { get; set; } = new MimeConfiguration();

        /// <summary>
        /// Replaces the document: the headers are bound to its root and its parts read anew.
        /// </summary>
        internal void SetDocument(MimeDocument document)
        {
            BindDocument(document);
            ReadParts();
        }

        /// <summary>
        /// Sorts the document's parts into the bodies and collections (MailPartsReader), with
        /// this mail's MimeConfiguration; what an earlier read found is dropped first.
        /// </summary>
        internal void ReadParts()
        {
            TextData = null;
            HtmlData = null;
            RtfData = null;
            _visuals.Clear();
            _nonVisuals.Clear();
            _alternatives.Clear();
            _appointments.Clear();
            _readReceipts.Clear();
            _deliveryStatuses.Clear();
            _vCards.Clear();
            new MailPartsReader { MimeConfiguration = MimeConfiguration }.Build(this);
        }

        /// <summary>
        /// Binds every header object to the new document's root headers.
        /// </summary>
        private void BindDocument(MimeDocument document)
        {
            Check.Argument(document, "document");
            _document = document;
            HeaderCollection headers = document.Root.Headers;
            headers.Set(_subject = new StringHeaderCollection("Subject"));
            headers.Set(_date = new Date("Date"));
            headers.Set(_messageId = new ContentIdCollection("Message-ID"));
            headers.Set(_inReplyTo = new ContentIdCollection("In-Reply-To"));
            headers.Set(_references = new MessageIdsHeader("References"));
            headers.Set(_from = new MailBoxesHeader("From"));
            headers.Set(_sender = new MailBoxHeader("Sender"));
            headers.Set(_to = new MailAddressHeader("To"));
            headers.Set(_cc = new MailAddressHeader("Cc"));
            headers.Set(_bcc = new MailAddressHeader("Bcc"));
            headers.Set(_replyTo = new MailAddressHeader("Reply-To"));
            headers.Set(_notificationTo = new MailBoxesHeader("Disposition-Notification-To"));
            headers.Set(_xConfirmReadingTo = new MailBoxesHeader("X-Confirm-Reading-To"));
            headers.Set(_returnReceiptTo = new MailBoxesHeader("Return-Receipt-To"));
            headers.Set(_importance = new Importance());
            headers.Set(_priority = new Priority());
            headers.Set(_xPriority = new XPriorityHeader());
            headers.Set(_sensitivity = new Sensitivity());
        }

        public MimeDocument Document
        {
            get { return _document; }
        }

        public HeaderCollection Headers
        {
            get { return _document.Root.Headers; }
        }

        public string Subject
        {
            get { return _subject.GetValue(); }
            set { _subject.SetValue(value); }
        }

        public DateTime? Date
        {
            get { return _date.Value; }
            set { _date.Value = value; }
        }

        public string MessageID
        {
            get { return _messageId.GetValue(); }
            set { _messageId.SetValue(value); }
        }

        public string InReplyTo
        {
            get { return _inReplyTo.GetValue(); }
            set { _inReplyTo.SetValue(value); }
        }

        public IList<string> References
        {
            get { return _references.Value; }
        }

        public IList<MailBox> From
        {
            get { return _from.Value; }
        }

        public MailBox Sender
        {
            get { return _sender.Value; }
            set { _sender.Value = value; }
        }

        public IList<MailAddress> To
        {
            get { return _to.Value; }
        }

        public IList<MailAddress> Cc
        {
            get { return _cc.Value; }
        }

        public IList<MailAddress> Bcc
        {
            get { return _bcc.Value; }
        }

        public IList<MailAddress> ReplyTo
        {
            get { return _replyTo.Value; }
        }

        public IList<MailBox> NotificationTo
        {
            get { return _notificationTo.Value; }
        }

        public IList<MailBox> XConfirmReadingTo
        {
            get { return _xConfirmReadingTo.Value; }
        }

        public IList<MailBox> ReturnReceiptTo
        {
            get { return _returnReceiptTo.Value; }
        }

        public MimeImportance Importance
        {
            get { return _importance.Value; }
            set { _importance.Value = value; }
        }

        public MimePriority Priority
        {
            get { return _priority.Value; }
            set { _priority.Value = value; }
        }

        public int? XPriority
        {
            get { return _xPriority.Value; }
            set { _xPriority.Value = value; }
        }

        public MimeSensitivity Sensitivity
        {
            get { return _sensitivity.Value; }
            set { _sensitivity.Value = value; }
        }

        /// <summary>
        /// Disposition-Notification-To (RFC 8098) gets the From addresses not already there.
        /// </summary>
        public void RequestReadReceipt()
        {
            foreach (MailBox from in From)
            {
                if (!NotificationTo.Contains(from))
                    NotificationTo.Add(from);
            }
        }

        public void DKIMSign(RSACryptoServiceProvider rsa, DKIMSignatureInfo signatureInfo)
        {
            _document.sign(rsa, signatureInfo);
        }

        internal MimeText TextData { get; set; }

        internal MimeText HtmlData { get; set; }

        internal MimeText RtfData { get; set; }

        public bool IsText
        {
            get { return TextData != null; }
        }

        public bool IsHtml
        {
            get { return HtmlData != null; }
        }

        public bool IsRtf
        {
            get { return RtfData != null; }
        }

        /// <summary>
        /// The plain-text body, empty when the message has none.
        /// </summary>
        public string Text
        {
            get { return IsText ? TextData.Text : string.Empty; }
        }

        /// <summary>
        /// The HTML body, empty when the message has none.
        /// </summary>
        public string Html
        {
            get { return IsHtml ? HtmlData.Text : string.Empty; }
        }

        public string GetTextFromHtml()
        {
            return new Tools.Html2TextConverter().GetPlainText(Html);
        }

        public string GetTextFromRtf()
        {
            return IsRtf ? new RtfDecoder().Decode(RtfData.Text) : string.Empty;
        }

        /// <summary>
        /// A text body is written as HTML: encoded, each line break as a break tag.
        /// </summary>
        public string GetBodyAsHtml()
        {
            if (IsHtml)
                return Html;

            return WebUtility.HtmlEncode(Text).Replace("\r\n", "\n").Replace("\n", "<br />\r\n");
        }

        public string GetBodyAsText(bool cleanup)
        {
            return new PlainTextExtractor(this).Extract(cleanup);
        }

        public void SaveAsHtml(string fileName, bool embedAttachments)
        {
            new ToHtmlSaver(this).Save(fileName, embedAttachments);
        }

        public IMimeDataReadOnlyCollection Visuals
        {
            get { return _visuals; }
        }

        public IMimeDataReadOnlyCollection NonVisuals
        {
            get { return _nonVisuals; }
        }

        public IMimeDataReadOnlyCollection Alternatives
        {
            get { return _alternatives; }
        }

        /// <summary>
        /// Every part that is not a body: visuals, alternatives and non-visuals.
        /// </summary>
        public IList<MimeData> Attachments
        {
            get
            {
                var all = new List<MimeData>(_visuals);
                all.AddRange(_alternatives);
                all.AddRange(_nonVisuals);
                return all;
            }
        }

        public IList<Appointment> Appointments
        {
            get { return _appointments; }
        }

        public IList<MimeMessageDispositionNotification> ReadReceipts
        {
            get { return _readReceipts; }
        }

        public IList<MimeDeliveryStatusNotification> DeliveryStatuses
        {
            get { return _deliveryStatuses; }
        }

        public bool IsForward
        {
            get
            {
                string subject = (Subject ?? string.Empty).TrimStart();
                return subject.StartsWith("Fw:", StringComparison.OrdinalIgnoreCase)
                    || subject.StartsWith("Fwd:", StringComparison.OrdinalIgnoreCase);
            }
        }

        public bool IsPartial
        {
            get { return _document.Root is MimeMessagePartial; }
        }

        /// <summary>
        /// The business cards of the message's text/vcard parts.
        /// </summary>
        public IList<VCard> VCards
        {
            get { return _vCards; }
        }

        /// <summary>
        /// The message class of a TNEF part the mail was read from (X-Tnef2Mime-MessageClass header).
        /// </summary>
        internal string XTnef2MimeMessageClass
        {
            get { return Headers["X-Tnef2Mime-MessageClass"]; }
            set
            {
                Headers.Remove("X-Tnef2Mime-MessageClass");
                if (value != null)
                    Headers.Add("X-Tnef2Mime-MessageClass", value);
            }
        }

        /// <summary>
        /// A part shown with the body: inline or referred to by its Content-ID, it is a visual;
        /// otherwise it is another view of the body.
        /// </summary>
        internal void PlusVisualAlternative(MimeData data)
        {
            if (data.ContentDisposition.Value == MimeDisposition.Inline || data.ContentId != null)
                _visuals.Add(data);
            else
                _alternatives.Add(data);
        }

        /// <summary>
        /// A part that is not a body: an attachment, or, when inline or named by a Content-ID
        /// without being marked as an attachment, a visual.
        /// </summary>
        internal void AppendAttachment(MimeData data)
        {
            if (data.ContentDisposition.Value == MimeDisposition.Inline
                || (data.ContentId != null && data.ContentDisposition.Value != MimeDisposition.Attachment))
                _visuals.Add(data);
            else
                _nonVisuals.Add(data);
        }

        /// <summary>
        /// An attachment found inside a body (such as uuencoded data).
        /// </summary>
        internal void AppendExtractedAttachment(MimeData data)
        {
            _nonVisuals.Add(data);
        }

        internal void AppendAppointment(Appointment appointment)
        {
            _appointments.Add(appointment);
        }

        internal void AppendReadReceipt(MimeMessageDispositionNotification notification)
        {
            _readReceipts.Add(notification);
        }

        internal void AppendDeliveryStatus(MimeDeliveryStatusNotification notification)
        {
            _deliveryStatuses.Add(notification);
        }

        /// <summary>
        /// Envelope headers a mail server may add: the unfolded value of each, or null.
        /// </summary>
        public string EnvelopeTo
        {
            get { return Headers["Envelope-To"]; }
        }

        public string RcptTo
        {
            get { return Headers["Rcpt-To"]; }
        }

        public string XRcptTo
        {
            get { return Headers["X-Rcpt-To"]; }
        }

        public string EnvelopeFrom
        {
            get { return Headers["Envelope-From"]; }
        }

        public string XEnvelopeFrom
        {
            get { return Headers["X-Envelope-From"]; }
        }

        public MailBuilder ToMailBuilder()
        {
            return new MailBuilderCreator(this).Build();
        }

        public void RemoveAttachments(AttachmentRemoverConfiguration configuration)
        {
            new AttachmentRemover(this, configuration).Remove();
        }

        public void ReplaceAttachments(AttachmentReplacerConfiguration configuration)
        {
            new AttachmentReplacer(this, configuration).Replace();
        }

        public void RemoveAutomaticHeaders(MimeBase part)
        {
            new AutomaticHeadersRemover(this).Remove(part);
        }

        internal void AppendVCard(VCard vCard)
        {
            _vCards.Add(vCard);
        }

        public string RenderEml()
        {
            StringBuilder sb = new StringBuilder();
            _document.Render(sb);
            return sb.ToString();
        }
    }
}
