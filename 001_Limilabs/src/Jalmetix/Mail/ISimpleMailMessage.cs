using System;
using System.Security.Cryptography.X509Certificates;
using Jalmetix.Client;
using Jalmetix.Mail.Headers;
using Jalmetix.Mail.Headers.Constants;
using Jalmetix.Mail.Fluent;

namespace Jalmetix.Mail
{
    /// <summary>
    /// Mail message based on MimeDocument
    /// </summary>
    /// <remarks><see cref="MessageLoader"/></remarks>
    public interface ISimpleMailMessage : ISmtpMail
    {
        /// <summary>
        /// Gets MIME document structure
        /// </summary>
        MimeDocument Document { get; }

        /// <summary>
        /// The message's subject.
        /// </summary>
        string Subject { get; set; }

        /// <summary>
        /// Gets or sets RFC2822 Message-ID.
        /// </summary>
        /// <value>The message ID.</value>
        string MessageID { get; set; }

        /// <summary>
        /// Gets or sets In-Reply-To RFC2822 header value.
        /// </summary>
        string InReplyTo { get; set; }

        /// <summary>
        /// Gets От collection.
        /// </summary>
        IMailBoxList From { get; }

        /// <summary>
        /// Sender (if differs from От)
        /// </summary>
        MailBox Sender { get; set; }

        /// <summary>
        /// Reply-To collection
        /// </summary>
        IMailBoxList ReplyTo { get; }

        /// <summary>
        /// Gets message's recipients
        /// </summary>
        IMailBoxList To { get; }

        /// <summary>
        /// CC recipients 
        /// </summary>
        IMailBoxList Cc { get; }

        /// <summary>
        /// BCC recipients
        /// </summary>
        IMailBoxList Bcc { get; }

        /// <summary>
        /// Notification target (where notification should be send).
        /// </summary>
        IMailBoxList NotificationTo { get; }

        /// <summary>
        /// Date of message as defined by RFC2822 as string
        /// </summary>
        DateTime? Date { get; set; }

        /// <summary>
        /// Gets or sets importance of the message.
        /// </summary>
        MimeImportance? Importance { get; set; }

        /// <summary>
        /// Gets or sets the priority of the message
        /// </summary>
        MimePriority? Priority { get; set; }

        /// <summary>
        /// Gets plaintext portion of the message.
        /// </summary>
        MimeText TextData { get; }

        /// <summary>
        /// Gets plaintext version of the message.
        /// </summary>
        /// <value>The text data string.</value>
        string TextDataString { get; }

        /// <summary>
        /// Gets html version of the message.
        /// </summary>
        MimeText HtmlData { get; }

        /// <summary>
        /// Gets HTML version of the message.
        /// </summary>
        /// <value>The HTML data string.</value>
        string HtmlDataString { get; }

        /// <summary>
        /// Gets attachment list.
        /// </summary>
        IMimeDataReadOnlyCollection Attachments { get; }

        /// <summary>
        /// Gets visuals list.
        /// </summary>
        IMimeDataReadOnlyCollection Visuals { get; }

        /// <summary>
        /// Gets a value indicating whether message is signed.
        /// </summary>
        bool IsSigned { get; }

        /// <summary>
        /// Verifies message signature
        /// </summary>
        /// <param name="verifySignatureOnly">if true and message contains a report (certificate) it is ignored.</param>
        void CheckSignature(bool verifySignatureOnly);

        /// <summary>
        /// Re-signs message with other certificate.
        /// </summary>
        /// <param name="certificate">certificate to be used to sign message</param>
        void ReSignWith(X509Certificate2 certificate);
    }
}
