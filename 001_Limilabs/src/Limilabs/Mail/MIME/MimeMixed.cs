/*
 * A multipart entity: built fresh, it is typed multipart/mixed; built from headers, it passes them
 * to the base unchanged.
 */
using System;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// MimeMixed.
    /// </summary>
    [Serializable]
    public class MimeMixed : MimeMultipart
    {
        internal MimeMixed(HeaderCollection headers) : base(headers) { }

        internal MimeMixed()
        {
            ContentType = ContentType.MultipartMixed;
        }
    }
}
