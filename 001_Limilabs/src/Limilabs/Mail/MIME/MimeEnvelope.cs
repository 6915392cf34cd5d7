using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Limilabs.Mail.Headers;
using Mail;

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
        /// Encrypts the part's data for every certificate's owner: an EnvelopedData (RFC 5652 6)
        /// of the data encrypted with a new Triple-DES key, that key encrypted with each
        /// certificate's RSA key. It is written here, not by EnvelopedCms, which under Mono wraps
        /// the data in an OCTET STRING before encrypting it, so that others read stray bytes.
        /// </summary>
        internal void Encrypt(List<X509Certificate2> certificates)
        {
            using (TripleDES cipher = TripleDES.Create())
            {
                var recipients = new List<BerBase>();
                foreach (X509Certificate2 certificate in certificates)
                {
                    byte[] key = ((RSA)certificate.PublicKey.Key).Encrypt(cipher.Key, RSAEncryptionPadding.Pkcs1);
                    recipients.Add(new BerSequence { Children = { new BerInteger { RawData = new byte[1] },
                        new IssuerAndSerialNumber(certificate).ToSequence(),
                        new BerSequence { Children = { Oid("1.2.840.113549.1.1.1"), new BerBase(BerTag.Null) { RawData = new byte[0] } } },
                        new BerOctetString { RawData = key } } });
                }
                byte[] content;
                using (ICryptoTransform encryptor = cipher.CreateEncryptor())
                    content = encryptor.TransformFinalBlock(Data, 0, Data.Length);
                var algorithm = new BerSequence { Children = { Oid("1.2.840.113549.3.7"), new BerOctetString { RawData = cipher.IV } } };
                // What may pass 65535 bytes (the content, the recipients together) is written by Der:
                // BerBase.Write writes at most two length bytes.
                byte[] encryptedContentInfo = Der(0x30, Encode(Oid("1.2.840.113549.1.7.1"), algorithm), Der(0x80, content));
                byte[] envelopedData = Der(0x30, Encode(new BerInteger { RawData = new byte[1] }), Der(0x31, Encode(recipients.ToArray())),
                    encryptedContentInfo);
                Data = Der(0x30, Encode(Oid("1.2.840.113549.1.7.3")), Der(0xA0, envelopedData));
            }
        }

        private static BerObjectIdentifier Oid(string value)
        {
            return new BerObjectIdentifier { Identifier = new ObjectIdentifier(value) };
        }

        /// <summary>
        /// The DER elements one after another.
        /// </summary>
        private static byte[] Encode(params BerBase[] elements)
        {
            var stream = new MemoryStream();
            var writer = new BerWriter(stream);
            foreach (BerBase element in elements)
                writer.WriteObject(element);
            return stream.ToArray();
        }

        /// <summary>
        /// A DER element: the tag, the length of the parts together, the parts.
        /// </summary>
        private static byte[] Der(byte tag, params byte[][] parts)
        {
            var content = new List<byte>();
            foreach (byte[] part in parts)
                content.AddRange(part);
            var element = new List<byte> { tag };
            if (content.Count < 0x80)
                element.Add((byte)content.Count);
            else
            {
                var length = new List<byte>();
                for (int rest = content.Count; rest > 0; rest >>= 8)
                    length.Insert(0, (byte)rest);
                element.Add((byte)(0x80 | length.Count));
                element.AddRange(length);
            }
            element.AddRange(content);
            return element.ToArray();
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
