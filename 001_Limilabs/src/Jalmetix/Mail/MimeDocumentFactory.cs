using System;
using Limilabs.Mail;

namespace Limilabs.Mail.MIME {
	/// <summary>
	/// Can parse out MimeParts from a .Eml mail string using MimeFactory, and return a <see cref="MimeDocument"/> from this.
	/// </summary>
	/// <remarks>
	/// 
	/// This class can be used to parse out MIME Documents from mail Strings.
	/// The following example shows how:
	/// 
	/// <code>
	/// MimeDocumentFactory factory = new MimeDocumentFactory();
	/// MimeDocument doc = factory.CreateMimeDocument(aMailString);
	/// 
	/// //Root now contains the parsed mail parts in tree structure
	/// MimeBase root = doc.Root;
	/// </code>
	/// 
	/// </remarks>
	public class MimeDocumentFactory {

		private SMIMEConfiguration smimeConfiguration;
		private MimeConfiguration mimeConfiguration = new MimeConfiguration();
		private bool setDefaults = false;


		/// <summary>
		/// Constructor to use 'default' mode.
		/// </summary>
		public MimeDocumentFactory() {
			// The default mode uses a fresh SMIMEConfiguration and sets MIME-Version to 1.0 on
			// documents built from a MimeBase.
			setSMIMEConfiguration(new SMIMEConfiguration());
			SetDefaults = true;
		}


		/// <summary>
		/// Contains S/MIME configuration such as how to handle 
		/// digital signs and encrypted mail
		/// </summary>
		public SMIMEConfiguration SMIMEConfiguration {
			get {
				return smimeConfiguration;
			}
		}

		internal void setSMIMEConfiguration(SMIMEConfiguration temp) {
			smimeConfiguration = temp;
		}

		/// <summary>
		/// How parsed documents are processed; its S/MIME settings become this factory's.
		/// </summary>
		public MimeConfiguration MimeConfiguration {
			get {
				return mimeConfiguration;
			}
			set {
				mimeConfiguration = value;
				setSMIMEConfiguration(value.SMIMEConfiguration);
			}
		}

		/// <summary>
		/// Shall defaults be set?
		/// </summary>
		public bool SetDefaults {
			get {
				return setDefaults;
			}
			set {
				setDefaults = value;
			}
		}

		/// <summary>
		/// Creates a new <see cref="MimeDocument"/> with document parsed from <paramref name="documentString"/>
		/// </summary>
		/// <param name="documentString">A string with a valid .eml mail format</param>
		/// <exception cref="ArgumentNullException">If <paramref name="documentString"/> is null</exception>
		/// <returns><see cref="MimeDocument"/></returns>
		public MimeDocument CreateMimeDocument(string documentString) {
            if(documentString == null) {
				throw new ArgumentNullException("documentString");
			}
			MimeFactory factory = new MimeFactory();
			MimeBase root = factory.Parse((MailString)documentString);
			MimeDocument document = new MimeDocument(root);

			// Pkcs unwraper
			if(document.isSignatureContainerMime()) {
				return document.Decode();
			} else if(document.isOuterMimeEnvelope() && SMIMEConfiguration.DecryptAutomatically) {
				return document.Decrypt(SMIMEConfiguration.Certificates);
			} else {
				return document;
			}
		}


		/// <summary>
		/// Creates a new <see cref="MimeDocument"/> parsed from the bytes of a .eml message, read as
		/// UTF-8.
		/// </summary>
		public MimeDocument CreateMimeDocument(byte[] data) {
			return CreateMimeDocument(Encodings.Utf8WithoutBom().GetString(data));
		}

		/// <summary>
		/// Creates a new <see cref="MimeDocument"/> with document parsed from <paramref name="root"/>
		/// </summary>
		/// <param name="root">The root mimepart of the document, which contains all the other parts</param>
		public MimeDocument CreateMimeDocument(MimeBase root) {
			MimeDocument mimeDocument = new MimeDocument(root);
			// Only this overload applies SetDefaults. A parsed document keeps whatever
			// MIME-Version it had.
			if(SetDefaults) {
				mimeDocument.MimeVersion = "1.0";
			}
			return mimeDocument;
		}
	}
}
