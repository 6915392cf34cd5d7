/*
 * Models a multipart/digest body: after the base multipart parse, each child part without its own
 * Content-Type is set to message/rfc822, and GetMail returns the message a child holds, or null
 * when it holds none.
 */
using System;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    [Serializable]
    public class MimeDigest : MimeMultipart
    {
        internal MimeDigest(HeaderCollection header)
            : base(header) { }

        internal override void ParseBody(ByteSegment data)
        {
            base.ParseBody(data);
            foreach (MimeBase part in Parts)
            {
                if (!part.HasContentType)
                    part.ContentType = ContentType.MessageRfc822;
            }
        }

        public IMail? GetMail(int index)
        {
            return (Parts[index] as IMailContainer)?.Message;
        }
    }
}
