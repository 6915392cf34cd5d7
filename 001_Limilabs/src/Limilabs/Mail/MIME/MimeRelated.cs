/*
 * Models a multipart/related entity. Its Root property picks the part whose Content-ID matches a
 * Content-Type parameter.
 */
using System;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// MimeRelated.
    /// </summary>
    [Serializable]
    public class MimeRelated : MimeMultipart
    {
        internal MimeRelated(HeaderCollection headers) : base(headers) { }

        internal MimeRelated()
        {
            ContentType = ContentType.MultipartRelated;
        }

        /// <summary>
        /// Gets the root part.
        /// </summary>
        public MimeBase? Root
        {
            get
            {
                string? start = ContentTypeHeader[StringTable.Get("")];
                start = ContentIdHelper.Unwrap(start);
                // When no part matches, the first part is the root, and an empty multipart gives
                // null.
                MimeBase? part = Parts.Find(x => x.ContentId == start);
                if (part != null) return part;

                if (Parts.Count == 0) return null;
                return Parts[0];
            }
        }
    }
}
