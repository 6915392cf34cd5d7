using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using Limilabs.Mail.Headers;
using Limilabs.Mail;
using Mail;

namespace Limilabs.Mail.MIME {
	/// <summary>
	/// Descripes the Mime type of a signed mail, that may be decoded with either
	/// Pkcs, Pgp or S/Mime.
	/// </summary>
	/// <remarks>
	/// The first child of this mimepart is the actual message that was signed
	/// </remarks>
	[Serializable]
	public class MimeSigned : MimeMultipart {
		/// <summary>
		/// The certificate and cms are not serialized. After deserialization, cms is rebuilt on
		/// demand from cmsEncodedContent and the signature part. The certificate has to be supplied
		/// again before signing.
		/// </summary>
		[System.NonSerialized]
		private X509Certificate2 certificate;
		private byte[] cmsEncodedContent;
		[System.NonSerialized]
		private SignedCms cms;

		internal MimeSigned(HeaderCollection headerCollection)
			: base(headerCollection) {
		}

		/// <summary>
		/// The part that was signed (the first child), or null when there are no parts.
		/// </summary>
		public MimeBase SignedPart {
			get {
				return Parts.Count > 0 ? Parts[0] : null;
			}
		}

		internal void SetDefaultsForPkcs7Mime() {
			ContentTypeHeader["protocol"] = "application/x-pkcs7-signature";
		}

		/// <summary>
		/// Uses the certificate to digitially sign the message, according to the
		/// type of this container, which would typicail be either S/MIME enveloped or
		/// opaque signed.
		/// </summary>
		/// <param name="certificate">The certificate used for signing</param>
		public void SignWith(X509Certificate2 certificate) {
			this.certificate = certificate;
			setupSignatureContent();
		}

		internal override void UpdateMimeParts(List<MailString> childs) {
			// The first child's raw text is captured before the children are parsed. The signature
			// is checked against these received bytes, not against a re-rendered part.
			cmsEncodedContent = buildChildContentForCMSValidation(childs);
			base.UpdateMimeParts(childs);
		}

		private static byte[] buildChildContentForCMSValidation(List<MailString> childs) {
			if(childs.Count == 0) {
				return null;
			}
			// Only child 0 is signed content. Child 1 holds the signature.
			return System.Text.Encoding.UTF8.GetBytes(childs[0].GetPart());
		}

		private MimePkcs7Signature FindPkcs7SignatureChild() {
			if(Parts.Count < 2) {
				return null;
			}

			// The signature is expected as Parts[1]. setupSignatureContent also appends it there.
			return Parts[1] as MimePkcs7Signature;
		}

		private void assertValidSignedCms() {
			// Once built, cms is reused and never rebuilt from the parts.
			if(cms != null) {
				// Message is digitally signed and not changed
				return;
			}

			// Need to validate if CmsEncodedContent is valid first
			if(cmsEncodedContent == null) {
				throw new SignatureException("Document is not a valid CmsEncodedMessage. Unable to complete CMS signature");
			}

			MimePkcs7Signature mimeData = FindPkcs7SignatureChild();
			if(mimeData == null) {
				throw new SignatureException("No digital signature found for this message.");
			}

			cms = mimeData.GetCmsContainer(cmsEncodedContent);
		}

		/// <summary>
		/// Validates the signature with the rest of the parsed content.
		/// </summary>
		public void CheckSignature(bool verifySignatureOnly) {
			assertValidSignedCms();
			cms.CheckSignature(verifySignatureOnly);
		}

		/// <summary>
		/// Re-set the certificate in use, to digitially sign the message, according to the
		/// type of this container, which would typicail be either S/MIME enveloped or
		/// opaque signed.
		/// </summary>
		/// <param name="certificate">The certificate used for signing</param>
		public void ReSignWith(X509Certificate2 certificate) {
			this.certificate = certificate;
			setupSignatureContent();
		}

		private void setCmsFromContents() {
			if(cmsEncodedContent == null) {
				throw new SignatureException("No content found. Ensure that all individual parts are seperated by " + Environment.NewLine + Environment.NewLine + "(two nl)");
			}
			if(certificate == null) {
				throw new SignatureException("You must provide a valid Certificate to sign your message");
			}

			// A detached signature over cmsEncodedContent. It includes the whole certificate
			// chain, the encryption key preference attributes and the local signing time.
			cms = new SignedCms(new ContentInfo(cmsEncodedContent), true);
			CmsSigner cmsSigner = new CmsSigner(certificate);
			cmsSigner.IncludeOption = X509IncludeOption.WholeChain;
			cmsSigner.SignedAttributes.Add(EncryptionKeyPreferenceAttribute.Create(certificate));
			cmsSigner.SignedAttributes.Add(MicrosoftEncryptionKeyPreferenceAttribute.Create(certificate));
			cmsSigner.SignedAttributes.Add(new Pkcs9SigningTime(System.DateTime.Now));
			cms.ComputeSignature(cmsSigner);
			signMethod(cmsSigner.DigestAlgorithm.FriendlyName);
		}
		private void signMethod(string digestAlgorithm) {
			// The digest's friendly name goes into micalg in upper case, so "sha1" becomes "SHA1".
			ContentTypeHeader["micalg"] = digestAlgorithm.ToUpper();
		}

		private void setupSignatureContent() {
			// At least one part is required. With an empty list, RemoveRange throws.
			cleanPartsListFromSignedData();

			string allContentString = Parts[0].RenderFinal(); // First part
			// The content to sign is encoded with the system default code page.
			cmsEncodedContent = System.Text.Encoding.Default.GetBytes(allContentString);
			setCmsFromContents();
			MimeData signedCmsData = new MimeFactory().CreatePkcs7Signature(cms.Encode());
			Parts.Add(signedCmsData);
		}

		private void cleanPartsListFromSignedData() {
			Parts.RemoveRange(1, Parts.Count - 1);
		}

		internal SignedCms getCms() {
			assertValidSignedCms();
			return cms;
		}
	}
}
