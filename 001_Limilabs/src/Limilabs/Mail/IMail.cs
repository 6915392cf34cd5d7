using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Limilabs.Mail.DKIM;
using Limilabs.Mail.Headers;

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

        /// <summary>
        /// Asks the recipient's client for a read receipt sent to the From addresses.
        /// </summary>
        void RequestReadReceipt();

        /// <summary>
        /// Adds a DKIM-Signature over the message as it is now.
        /// </summary>
        void DKIMSign(RSACryptoServiceProvider rsa, DKIMSignatureInfo signatureInfo);

        /// <summary>
        /// The whole message as EML text.
        /// </summary>
        string RenderEml();
    }
}
