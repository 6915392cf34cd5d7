using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Limilabs.Mail.Appointments;
using Limilabs.Mail.DKIM;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail
{
    /// <summary>
    /// An e-mail message: its headers read and written through typed properties over the MIME
    /// document that holds it.
    /// </summary>
    public interface IMail
    {
        MimeDocument Document { get; }

        HeaderCollection Headers { get; }

        string Subject { get; set; }

        DateTime? Date { get; set; }

        string MessageID { get; set; }

        string InReplyTo { get; set; }

        IList<string> References { get; }

        IList<MailBox> From { get; }

        MailBox Sender { get; set; }

        IList<MailAddress> To { get; }

        IList<MailAddress> Cc { get; }

        IList<MailAddress> Bcc { get; }

        IList<MailAddress> ReplyTo { get; }

        IList<MailBox> NotificationTo { get; }

        IList<MailBox> XConfirmReadingTo { get; }

        IList<MailBox> ReturnReceiptTo { get; }

        MimeImportance Importance { get; set; }

        MimePriority Priority { get; set; }

        int? XPriority { get; set; }

        MimeSensitivity Sensitivity { get; set; }

        bool IsText { get; }

        bool IsHtml { get; }

        bool IsRtf { get; }

        /// <summary>
        /// The plain-text body, empty when the message has none.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// The HTML body, empty when the message has none.
        /// </summary>
        string Html { get; }

        /// <summary>
        /// The HTML body turned into plain text, empty when the message has none.
        /// </summary>
        string GetTextFromHtml();

        /// <summary>
        /// The RTF body turned into plain text, empty when the message has none.
        /// </summary>
        string GetTextFromRtf();

        /// <summary>
        /// The HTML body; for a message without one, its text body written as HTML.
        /// </summary>
        string GetBodyAsHtml();

        /// <summary>
        /// The body as plain text: the text body, else the HTML or RTF body turned into text.
        /// With cleanup, the text of the visual parts of the same kind follows it.
        /// </summary>
        string GetBodyAsText(bool cleanup);

        /// <summary>
        /// Saves the body as an HTML file; the parts it refers to by cid: are embedded as data: URIs,
        /// or saved beside the file and referred to by name.
        /// </summary>
        void SaveAsHtml(string fileName, bool embedAttachments);

        /// <summary>
        /// Parts shown inline with the body, such as images an HTML body refers to by Content-ID.
        /// </summary>
        IMimeDataReadOnlyCollection Visuals { get; }

        /// <summary>
        /// Attachments.
        /// </summary>
        IMimeDataReadOnlyCollection NonVisuals { get; }

        /// <summary>
        /// Other views of the body, such as a calendar beside the text.
        /// </summary>
        IMimeDataReadOnlyCollection Alternatives { get; }

        /// <summary>
        /// Every part that is not a body: visuals, alternatives and non-visuals.
        /// </summary>
        IList<MimeData> Attachments { get; }

        IList<Appointment> Appointments { get; }

        IList<MimeMessageDispositionNotification> ReadReceipts { get; }

        IList<MimeDeliveryStatusNotification> DeliveryStatuses { get; }

        /// <summary>
        /// Whether the message is a forward: its subject starts with "Fw:" or "Fwd:".
        /// </summary>
        bool IsForward { get; }

        /// <summary>
        /// Whether the message is one fragment of a larger one (message/partial, RFC 2046 5.2.2).
        /// </summary>
        bool IsPartial { get; }

        /// <summary>
        /// Asks the recipient's client for a read receipt sent to the From addresses.
        /// </summary>
        void RequestReadReceipt();

        /// <summary>
        /// Adds a DKIM-Signature over the message as it is now.
        /// </summary>
        void DKIMSign(RSACryptoServiceProvider rsa, DKIMSignatureInfo signatureInfo);

        /// <summary>
        /// A MailBuilder holding this message's headers, bodies, visuals, attachments and
        /// alternatives, so that it can be edited and created again.
        /// </summary>
        MailBuilder ToMailBuilder();

        /// <summary>
        /// Removes the attachments the configuration selects; the text and HTML bodies and
        /// signatures stay. A multipart left with one part becomes that part; a message left with
        /// none gets an empty text body.
        /// </summary>
        void RemoveAttachments(AttachmentRemoverConfiguration configuration);

        /// <summary>
        /// Replaces the attachments the configuration selects with text parts rendered from its
        /// templates; the text and HTML bodies and signatures stay.
        /// </summary>
        void ReplaceAttachments(AttachmentReplacerConfiguration configuration);

        /// <summary>
        /// Puts this message's own headers (the message headers the library knows, and X- headers)
        /// on the part in place of the part's, as when the part becomes the message's root.
        /// </summary>
        void RemoveAutomaticHeaders(MimeBase part);

        /// <summary>
        /// The whole message as EML text.
        /// </summary>
        string RenderEml();
    }
}
