/*
 * Header names spelled as they are written in a message, such as "Message-ID" and "MIME-Version".
 */
namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// Message header names as they are written (RFC 5322, RFC 2045).
    /// </summary>
    internal static class HeaderNames
    {
        public const string From = "From";
        public const string Sender = "Sender";
        public const string ReplyTo = "Reply-To";
        public const string To = "To";
        public const string Cc = "Cc";
        public const string Subject = "Subject";
        public const string MessageId = "Message-ID";
        public const string MimeVersion = "MIME-Version";
        /// <summary>
        /// Its "X-" prefix makes HeaderField treat this field as a custom extended header.
        /// </summary>
        public const string XMailer = "X-Mailer";
    }
}
