using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using Limilabs.Mail.Headers;
using Limilabs.Mail;

namespace Limilabs.Mail.MIME {
	/// <summary>
	/// Class for wrapping a PKCS #7 signature
	/// 
	/// It is a description class for Mimeparts that hold a Digital Signature to ratify
	/// integrity of MimeData in a signed message.
	/// </summary>
	[Serializable]
	public class MimePkcs7Signature : MimeData {

		internal MimePkcs7Signature(HeaderCollection headerCollection)
			: base(headerCollection) {
		}


		internal SignedCms GetCmsContainer(byte[] content) {
			var bytes = this.Data;
			// A detached SignedCms is built (the second argument is true) around the caller's
			// content, and this part's Data is decoded as the signature. The content must be the
			// exact signed bytes, or the signature check fails.
			var holder = new SignedCms(new ContentInfo(content), true);
			holder.Decode(bytes);
			return holder;
		}
	}
}
