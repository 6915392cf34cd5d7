using System;
using Limilabs.Mail.Headers;
using Limilabs.Mail;

namespace Limilabs.Mail.MIME {
	/// <summary>
	/// Class descriping a related MIME message
	/// </summary>
	[Serializable]
	public class MimeRelated : MimeMultipart {
		private MimeBase root;

		internal MimeRelated(HeaderCollection headerCollection)
			: base(headerCollection) {
		}

		/// <summary>
		/// The root part of a related mime message or null if no parts are present
		/// </summary>
		public MimeBase Root {
			get {
				return root;
			}
		}

		private void setRoot(MimeBase aMimePart) {
			root = aMimePart;
		}

		internal void AddToParts(MimeBase mimePart) {
			// Each call replaces Root with the most recently added part.
			setRoot(mimePart);
			Parts.Add(mimePart);
		}

		internal override void ParseBody(MailString body) {
			base.ParseBody(body);

			// The root is the part whose Content-ID equals the "start" parameter as an exact
			// string. The fallback is the first part. Root stays null when there are no parts.
			setRoot(findRootPart());
			if(Root == null && Parts.Count > 0) {
				setRoot(Parts[0]);
			}
		}

		private MimeBase findRootPart() {
			string cid = ContentTypeHeader["start"];
			if(cid == null) {
				return null;
			}

			foreach(MimeBase child in Parts) {
				if(child.Headers["Content-ID"] == cid) {
					return child;
				}
			}

			return null;
		}
	}
}
