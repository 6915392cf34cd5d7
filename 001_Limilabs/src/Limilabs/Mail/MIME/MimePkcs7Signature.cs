/*
 * Holds a detached PKCS#7 signature as part data and decodes it against signed content that is
 * supplied separately.
 */
using System;
using System.Security.Cryptography.Pkcs;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// MimePkcs7Signature.
    /// </summary>
    [Serializable]
    public class MimePkcs7Signature : MimeData
    {
        internal MimePkcs7Signature(HeaderCollection headers) : base(headers) { }

        internal MimePkcs7Signature()
            : this(new HeaderCollection())
        {
            // A new signature part is typed application/pkcs7-signature and marked as an
            // attachment with a fixed file name.
            ContentType = ContentType.ApplicationPkcs7Signature;
            FileName = StringTable.Get("");
            ContentDisposition.Value = MimeDisposition.Attachment;
        }

        /// <summary>
        /// Decodes this detached signature for the given signed content.
        /// </summary>
        internal SignedCms GetSignedCms(byte[] content)
        {
            byte[] data = Data;
            // Passing true marks the signature as detached, so the supplied content, not the part
            // data, is what it covers.
            SignedCms cms = new(new ContentInfo(content), true);
            cms.Decode(data);

            return cms;
        }
    }
}
