/*
 * Lower-cased header names, used to find headers by the key that HeaderField.Key and
 * HeaderTools.ParseHeaderKey produce.
 */
namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// Header field names. InvariantCase holds them lower-cased, as HeaderField.Key gives them.
    /// </summary>
    internal static class HeaderFieldNames
    {
        internal static class InvariantCase
        {
            /// <summary>
            /// Each value must stay lower case. Keys are lowered with ToLowerInvariant, so a
            /// mixed-case constant would match no field: "Content-Type: text/plain" has the key
            /// "content-type".
            /// </summary>
            public const string ContentType = "content-type";
            public const string ContentDisposition = "content-disposition";
            public const string ContentDescription = "content-description";
            public const string ContentTransferEncoding = "content-transfer-encoding";
            public const string ContentBase = "content-base";
            public const string ContentID = "content-id";
            public const string ContentLength = "content-length";
            public const string ContentLocation = "content-location";
            public const string ContentMD5 = "content-md5";
            public const string Bcc = "bcc";
            public const string Cc = "cc";
            public const string To = "to";
            public const string From = "from";
            public const string ReplyTo = "reply-to";
            public const string Sender = "sender";
            public const string Subject = "subject";
            public const string References = "references";
            public const string Importance = "importance";
            public const string Sensitivity = "sensitivity";
            public const string Priority = "priority";
            /// <summary>
            /// The "x-" prefix makes HeaderField.IsCustomExtendedHeader true for this field, unlike
            /// for "priority" above.
            /// </summary>
            public const string XPriority = "x-priority";
            public const string Date = "date";
            public const string MessageID = "message-id";
            public const string InReplyTo = "in-reply-to";
            public const string MimeVersion = "mime-version";
        }
    }
}
