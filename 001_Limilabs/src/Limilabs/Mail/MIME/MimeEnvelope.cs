using System;
using System.Collections.Generic;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// An application/pkcs7-mime part (RFC 5751): either an encrypted message (enveloped-data) or
    /// a message signed inside the CMS container (signed-data), told apart by its smime-type
    /// parameter or, without one, by the CMS content itself.
    /// </summary>
    [Serializable]
    public class MimeEnvelope : MimeData
    {
        private const string EnvelopedData = "enveloped-data";
        private const string SignedData = "signed-data";

        internal MimeEnvelope(HeaderCollection headers)
            : base(headers)
        {
        }

        private string SmimeType
        {
            get
            {
                string type = ContentTypeHeader["smime-type"];
                if (type != null)
                    return type.Trim().ToLowerInvariant();
                try
                {
                    new EnvelopedCms().Decode(Data);
                    return EnvelopedData;
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                    return SignedData;
                }
            }
        }

        /// <summary>
        /// True when the part is an encrypted message.
        /// </summary>
        internal bool Pkcs7mimeOuterMimeType()
        {
            return SmimeType == EnvelopedData;
        }

        /// <summary>
        /// True when the part is a message signed inside its CMS container.
        /// </summary>
        internal bool Pkcs7mimeContainsSignedMessage()
        {
            return SmimeType == SignedData;
        }

        internal void SetDefaultsForPkcs7()
        {
            ContentTypeHeader["smime-type"] = EnvelopedData;
            FileName = "smime.p7m";
            ContentDisposition.Value = MimeDisposition.Attachment;
        }

        internal EnvelopedCms getEnvelopedMessage()
        {
            EnvelopedCms cms = new EnvelopedCms();
            cms.Decode(Data);
            return cms;
        }

        internal SignedCmsHolder getSignedCmsHolder()
        {
            return new SignedCmsHolder(GetSignedCms);
        }

        private SignedCms GetSignedCms()
        {
            SignedCms cms = new SignedCms();
            cms.Decode(Data);
            return cms;
        }

        /// <summary>
        /// Encrypts the part's data for every certificate's owner.
        /// </summary>
        internal void Encrypt(List<X509Certificate2> certificates)
        {
            CmsRecipientCollection recipients = new CmsRecipientCollection();
            foreach (X509Certificate2 certificate in certificates)
                recipients.Add(new CmsRecipient(SubjectIdentifierType.IssuerAndSerialNumber, certificate));
            EnvelopedCms cms = new EnvelopedCms(new ContentInfo(Data));
            cms.Encrypt(recipients);
            Data = cms.Encode();
        }

        /// <summary>
        /// Opens the encrypted message with the given certificates (and those of the user's store)
        /// and parses what it holds.
        /// </summary>
        internal MimeDocument Decrypt(List<X509Certificate2> certificates)
        {
            EnvelopedCms cms = getEnvelopedMessage();
            cms.Decrypt(new X509Certificate2Collection(certificates.ToArray()));
            return Parse(cms.ContentInfo.Content);
        }

        /// <summary>
        /// Parses the message signed inside the CMS container.
        /// </summary>
        internal MimeDocument Decode()
        {
            return Parse(GetSignedCms().ContentInfo.Content);
        }

        private static MimeDocument Parse(byte[] content)
        {
            return new MimeDocumentFactory().CreateMimeDocument(Encodings.Utf8WithoutBom().GetString(content));
        }
    }
}
