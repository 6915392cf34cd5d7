using System;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using Limilabs.Mail.Headers;
using Limilabs.Cryptography.Plugin;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// MimePkcs7Mime.
    /// </summary>
    [Serializable]
    internal class MimePkcs7Mime : MimeData, ISignedContainer
    {
        /// <summary>
        /// Gets or sets the S/MIME type of this mime entity.
        /// </summary>
        public SmimeType SmimeType
        {
            get
            {
                string? contentType = ContentTypeHeader[StringTable.Get("")];
                if (contentType != null)
                    return new SmimeType(contentType);

                return null;
            }
            set { ContentTypeHeader[StringTable.Get("")] = value.Name; }
        }

        // ------------------------------------------------------

        internal MimePkcs7Mime(HeaderCollection headers)
            : base(headers)
        {
        }

        internal MimePkcs7Mime()
        {
            ContentType = ContentType.ApplicationPkcs7Mime;
            FileName = StringTable.Get("");
            ContentDisposition.Value = MimeDisposition.Attachment;
        }

        public SmimeContentKind GetContentKind()
        {
            if (this.SmimeType == SmimeType.EnvelopedData) return SmimeContentKind.Enveloped;
            if (this.SmimeType == SmimeType.SignedData) return SmimeContentKind.Signed;

            #region Modern approach to determine encryption

            try
            {
                Asn1Document asn = new();
                asn.Load(GetMemoryStream());

                SmimeInfo smimeInfo = asn.Get<SmimeInfo>(StringTable.Get(""));
                if (smimeInfo.ContentType == Pkcs7ContentType.EnvelopedData) return SmimeContentKind.Enveloped;
                if (smimeInfo.ContentType == Pkcs7ContentType.SignedData) return SmimeContentKind.Signed;
            }
            catch (Exception e) { Log.Error(e.ToString()); }

            #endregion

            #region Original brute-force approach

            try
            {
                GetEnvelopedCms();
                return SmimeContentKind.Enveloped;
            }
            catch { }

            #endregion

            return SmimeContentKind.Signed;
        }

        /// <summary>
        /// Decodes the enveloped S/MIME content.
        /// </summary>
        public EnvelopedCms GetEnvelopedCms()
        {
            EnvelopedCms cms = new();
            cms.Decode(Data);
            return cms;
        }

        /// <summary>
        /// Decrypts content with the use of the certificate.
        /// </summary>
        /// <param name="certificates">The certificates.</param>
        public byte[] Decrypt(List<X509Certificate2> certificates)
        {
            X509Certificate2Collection certificateCollection = new(certificates.ToArray());
            EnvelopedCms cms = GetEnvelopedCms();
            DecryptWithAnyRecipient(cms, certificateCollection);
            return cms.ContentInfo.Content;
        }

        //https://stackoverflow.com/questions/7360293/using-for-decryption-large-cms-pkcs7-messages/11211330#11211330
        private static void DecryptWithAnyRecipient(EnvelopedCms cms, X509Certificate2Collection certificateCollection)
        {
            try
            {
                //first we take a naive attempt at decrypting the cms in case they have only a single recieve info
                cms.Decrypt(certificateCollection);
            }
            catch
            {
                //we have to iterate  
                //we will iterate through backwards because I know that on everything I have seen it falls in reverse order from what is likely on the cms.
                for (Int32 index = 0; index < cms.RecipientInfos.Count; index++)
                {
                    RecipientInfo info = cms.RecipientInfos[(cms.RecipientInfos.Count - index) - 1];
                    try
                    {
                        cms.Decrypt(info, certificateCollection);
                        //If this succeeeds we can just exit out of the whole method.
                        return;
                    }
                    catch { }
                }

                //if we get to this point every attempt to decrypt failed and we need to rethrow the exception
                throw;
            }
        }

        /// <summary>
        /// Encrypts content with public key of public certificates.
        /// </summary>
        public void SetPlainDataAndEncrypt(MimeBase part, EncryptionConfiguration configuration)
        {
            Guard.NotNull(part, nameof(part));
            Guard.NotNull(configuration, nameof(configuration));
            SmimeRuntime.EnsureInitialized();

            byte[] data = part.RenderBytes();

            ISMIMEEncryptor encryptor = CryptoContext.SMIMEEncryptor ?? new DefaultSmimeEncryptor();
            Data = encryptor.Encrypt(data, configuration);
        }

        /// <summary>
        /// Decodes the signed S/MIME content.
        /// </summary>
        public SignedCms GetSignedCms()
        {
            SignedCms cms = new();
            cms.Decode(Data);
            return cms;
        }

        /// <summary>
        /// Get entity content that is sent by sender.
        /// </summary>
        public byte[] GetSignedContent()
        {
            return GetSignedCms().ContentInfo.Content;
        }

        /// <summary>
        /// Signs part with the use of a certificate.
        /// </summary>
        /// <param name="part">The mail to sign.</param>
        /// <param name="configuration">The configuration.</param>
        public void SetPlainDataAndSign(MimeBase part, SignatureConfiguration configuration)
        {
            Guard.NotNull(part, nameof(part));
            Guard.NotNull(configuration, nameof(configuration));
            SmimeRuntime.EnsureInitialized();

            Sign(part.RenderBytes(), configuration);
        }

        private void Sign(byte[] plainData, SignatureConfiguration configuration)
        {
            ISMIMESigner signer = CryptoContext.SMIMESigner ?? new DefaultSmimeSigner();
            var signed = signer.Sign(plainData, false, configuration);

            Data = signed.Data;

            if (configuration.ForceBase64Encoding && ContentTransferEncoding != MimeEncoding.Base64)
                ContentTransferEncoding = MimeEncoding.Base64;
        }

        /// <summary>
        /// Re-signs current part with the use of a certificate.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public void ReSignWith(SignatureConfiguration configuration)
        {
            Sign(GetSignedContent(), configuration);
        }
    }
}
