using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using Limilabs.Mail.DKIM;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME {
	/// <summary>
	/// A MIME document with its root part. Handles validation and parts of parsing
	/// </summary>
	[Serializable]
	public class MimeDocument {
		private UniStructuredHeader mimeVersion;
		private DKIMSignatureHeader dkimSignature;
		private readonly MimeBase root;
		private SignedCmsHolder signatureInformation = null;
		private Func<EnvelopedCms> holderOfEnvelopedData = null;
		private bool pkcs7Mime = false;
		private bool pkcs7signatureMime = false;


		/// <summary>
		/// Adds MIME-Version and DKIM-Signature to the root's headers before anything reads them.
		/// As in MimeFactory.Parse, adding a header object to the collection is what lets its Value
		/// see the parsed text. Each holder initializer acts only when the root has the matching
		/// type.
		/// </summary>
		internal MimeDocument(MimeBase root) {
			this.root = root;
			initializeDefaultHeaders();
			initializeEnvelopedMessageHolderIfPossible();
			initializeSignedCmsHolder();
			Startup.EnsureInitialized();
		}

		#region " is "-methods

		/// <summary>
		/// Is the message signed using SignedCms?
		/// </summary>
		internal bool isCMSSigned() {
			// Non-null when the root is a MimeSigned, when the envelope holds a signed message,
			// when Decode copied a holder in, or after signWith.
			return signatureInformation != null;
		}

		/// <summary>
		/// Does the message contain encrypted data?
		/// </summary>
		internal bool isEncrypted() {
			// The holder is a delegate, so no EnvelopedCms is built until getEnvelopedMessage
			// calls it.
			return holderOfEnvelopedData != null;
		}

		/// <summary>
		/// Is the mail an extra MIME envelope that is either enveloped or signed?
		/// </summary>
		internal bool isOuterMimeEnvelope() {
			return pkcs7Mime;
		}

		private void isOuterMimeEnvelope(bool newValue) {
			pkcs7Mime = newValue;
		}

		/// <summary>
		/// Does the message contain a digital signature as a seperate mimepart?
		/// </summary>
		internal bool isSignatureContainerMime() {
			return pkcs7signatureMime;
		}

		private void isSignatureContainerMime(bool newValue) {
			pkcs7signatureMime = newValue;
		}
		#endregion


		/// <summary>
		/// Root mimepart of the document
		/// </summary>
		public MimeBase Root {
			get {
				return root;
			}
		}

		/// <summary>
		/// Gets or sets the MIME-Version
		/// </summary>
		public String MimeVersion {
			get {
				return mimeVersion.Value;
			}
			set {
				mimeVersion.Value = value;
			}
		}

		/// <summary>
		/// Information on DKIM signature
		/// </summary>
		public DKIMSignatureInfo DKIMSignatureInfo {
			get {
				return dkimSignature.SignatureInformation;
			}
		}

		

		/// <summary>
		/// Throws SignatureException if no holder is present (there should also be no other mimeparts present)
		/// </summary>
		private void throwIfNoSignedCmsHolder() {
			// setIsCmsSigned, getSignedCms and setCmsBoundary all go through this check first.
			if(signatureInformation == null) {
				throw new SignatureException("Message was not detected as being a CMS signed message. Make sure there are no other Mimeparts present");
			}
		}

		/// <summary>
		/// Throws MailException is the message was not detected as being encrypted.
		/// </summary>
		private void throwIfNoEnvelopedMessageHolder() {
			if(holderOfEnvelopedData == null) {
				throw new MailException("Message was not detected as being a CMS encrypted message. Make sure there are no other Mimeparts present");
			}
		}

		#region "Set-accessors"

		internal void setSignedCmsHolder(SignedCmsHolder newHolder) {
			signatureInformation = newHolder;
		}

		internal void setIsCmsSigned(bool mustBeCMSSigned) {
			throwIfNoSignedCmsHolder();
			signatureInformation.setMustCmsSign(mustBeCMSSigned);
		}

	    internal SignedCms getSignedCms() {
			throwIfNoSignedCmsHolder();
			return signatureInformation.getSignedCms();
		}

		internal void setCmsBoundary(string newBoundary) {
			throwIfNoSignedCmsHolder();
			signatureInformation.setBoundary(newBoundary);
		}

		internal EnvelopedCms getEnvelopedMessage() {
			throwIfNoEnvelopedMessageHolder();
			// The delegate runs on every call, so each call asks the envelope part again.
			return holderOfEnvelopedData();
		}

		internal void signWith(X509Certificate2 certificate) {
			// Only a MimeSigned root can be signed. The holder is replaced afterwards so that
			// getSignedCms reads the SignedCms produced by this signing.
			MimeSigned mimeSigned = this.Root as MimeSigned;
			if(mimeSigned == null) {
				throw new SignatureException("Cannot sign message. Only messages wrapped in a MimeSigned instance supports signing");
			}
			mimeSigned.ReSignWith(certificate);

			// Make sure we have a cms-holder now
			setSignedCmsHolder(new SignedCmsHolder(mimeSigned.getCms));
		}
		#endregion


		internal bool isValid() {
			return dkimSignature.isValid();
		}

		internal bool calculateBodyHash() {
			// Comparing the signed body hash with the body hash of the parsed message
			DKIMSignatureInfo sigInfo = this.DKIMSignatureInfo;
			byte[] oldBodyHash = sigInfo.BodyHash;
			byte[] newBodyHash = Root.BodyHash;

			return ArrayUtils.AreEqual(oldBodyHash, newBodyHash);
		}

		internal bool isValidAgainst(RSACryptoServiceProvider key) {
			// The body hash is checked first. The header signature is verified only when the body
			// matches and the signature info passes IsValid(true).
			if(!calculateBodyHash()) {
				// if hash is different, mail has been tampered with. Return false
				return false;
			}
			DKIMSignatureInfo sigInfo = this.DKIMSignatureInfo;

			if(!sigInfo.IsValid(true)) {
				return false;
			}
			byte[] oldSignature = sigInfo.Signature;
			DKIMHashAlgorithm hashAlgorithm = sigInfo.HashAlgorithm;
			var canType = sigInfo.HeaderCanonicalization;
			// HEADERS

			var headers = Root.Headers;
			string serializedheaders = new DkimMimeParser(headers).CreateHeaders(canType);


			// Converting string to compare to byte[]

			string textToVerify = serializedheaders;
			// sign converts the header text with the same ASCII encoding, so both sides hash
			// identical bytes. Non-ASCII characters become '?' in both.
			byte[] bytesToVerify = System.Text.Encoding.ASCII.GetBytes(textToVerify);
			bool verify = key.VerifyData(bytesToVerify, hashAlgorithm.HashName, oldSignature);

			return verify;
		}


		internal bool init() {
			DKIMSignatureInfo sigInfo = this.DKIMSignatureInfo;
			// The public key is looked up by the selector and domain in the signature. If no key
			// is found, the result is false. The key is disposed once verification ends.
			using(RSACryptoServiceProvider key = new DomainKeyParser().GetPublicKey(sigInfo.Selector, sigInfo.Domain)) {
				if(key == null) {
					return false;
				}
				return isValidAgainst(key);
			}
		}

		internal void addHeader(HeaderBase header) {
			Root.Headers.Set(header);
		}

		/// <summary>
		/// Renders the document into <paramref name="writer"/>
		/// </summary>
		/// <param name="writer">The builder that receives the rendered document</param>
		public void Render(StringBuilder writer) {
			root.Render(writer);
		}

		internal void sign(RSACryptoServiceProvider key, DKIMSignatureInfo sigInfo) {
			// The order matters. The body hash has to be stored in sigInfo and pushed into the
			// DKIM-Signature header before the headers are serialized. That header is part of the
			// collection being signed.
			sigInfo.IsSigned = false;

			// BODY
			StringBuilder sb = new StringBuilder();
			Root.RenderBody(sb);
			string mail = sb.ToString();
			// sigInfo.Length is passed so that the hashed body length matches what the header
			// declares.
			DkimBodyParser bodyParser = new DkimBodyParser(mail, sigInfo.Length);
			byte[] bodyHash = bodyParser.Hash(sigInfo.HashAlgorithm, sigInfo.BodyCanonicalization);
			Root.BodyHash = bodyHash;

			sigInfo.BodyHash = bodyHash;
			// The header is serialized and signed while its encoded signature is still empty.
			sigInfo.EncodedSignature = string.Empty;

			dkimSignature.SignatureInformation = sigInfo;

			// HEADERS

			var headers = Root.Headers;
			var srl = new DkimMimeParser(headers);
			string serializedheaders = srl.CreateHeaders(sigInfo.HeaderCanonicalization);

			byte[] bytesToSign = System.Text.Encoding.ASCII.GetBytes(serializedheaders);
				
			// SIGN
			byte[] signedHeaders = key.SignData(bytesToSign, sigInfo.HashAlgorithm.HashName);
			sigInfo.Signature = signedHeaders;
			// Assigned again so that the rendered header carries the finished signature.
			dkimSignature.SignatureInformation = sigInfo;

		}

		/// <summary>
		/// Unwraps the enveloped root part using <paramref name="certificates"/>.
		/// </summary>
		/// <param name="certificates">The certificates used to open the envelope</param>
		internal MimeDocument Decrypt(List<X509Certificate2> certificates) {
			// The result is the unwrapped content. Its enveloped holder still points at this
			// envelope, so isEncrypted is true on the returned document.
			if(!isOuterMimeEnvelope()) {
				throw new MailException("Message has not been signed. Cannot encode (encrypt) message.");
			}

			MimeEnvelope envelopedMessage = (MimeEnvelope)Root;
			MimeDocument returnDocument = envelopedMessage.Decrypt(certificates);
			// store the holder before returning the document
			returnDocument.holderOfEnvelopedData = new Func<EnvelopedCms>(envelopedMessage.getEnvelopedMessage);
			return returnDocument;
		}

		/// <summary>
		/// Returns the document contained in the enveloped root part.
		/// </summary>
		internal MimeDocument Decode() {
			// The returned document receives the envelope's signed holder, so isCMSSigned is true
			// on it.
			if(!isSignatureContainerMime()) {
				throw new MailException("Message is not detected as encrypted. Cannot decrypt message.");
			}

			MimeEnvelope envelopedMessage = (MimeEnvelope)Root;
			MimeDocument returnDocument = envelopedMessage.Decode();
			returnDocument.setSignedCmsHolder(envelopedMessage.getSignedCmsHolder());
			return returnDocument;
		}

		#region " Initializers "
		private void initializeDefaultHeaders() {
			// Kept in fields so that MimeVersion and DKIMSignatureInfo read and write through the
			// same header objects that sit in the root's collection.
			mimeVersion = new UniStructuredHeader("MIME-Version");
			dkimSignature = new DKIMSignatureHeader();
			addHeader(mimeVersion);
			addHeader(dkimSignature);
		}

		private void initializeSignedCmsHolder() {
			MimeSigned mimeSigned = Root as MimeSigned;
			if(mimeSigned != null) {
				SignedCmsHolder signedCmsHolder = new SignedCmsHolder(new Func<SignedCms>(mimeSigned.getCms));
				setSignedCmsHolder(signedCmsHolder);
			}
		}

		private void initializeEnvelopedMessageHolderIfPossible() {
			MimeEnvelope envelopedMimeMessage = Root as MimeEnvelope;
			if(envelopedMimeMessage != null) {
				// When the root is not a MimeEnvelope, both flags stay false and no holder is set
				// here.
				isOuterMimeEnvelope(envelopedMimeMessage.Pkcs7mimeOuterMimeType());
				isSignatureContainerMime(envelopedMimeMessage.Pkcs7mimeContainsSignedMessage());
				if(envelopedMimeMessage.Pkcs7mimeOuterMimeType()) {
					holderOfEnvelopedData = new Func<EnvelopedCms>(envelopedMimeMessage.getEnvelopedMessage);
				}
				if(envelopedMimeMessage.Pkcs7mimeContainsSignedMessage()) {
					setSignedCmsHolder(envelopedMimeMessage.getSignedCmsHolder());
				}
			}
		}
		#endregion
	}
}
