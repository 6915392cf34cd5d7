using System;
using Jalmetix.StringCoding;

namespace Jalmetix.Mail {
	/// <summary>
	/// Content encoding options (<tt>Content-transfer-encoding:</tt>header).
	/// </summary>
	[Serializable()]
	public class ContentEncoding {
		/// <summary>
		/// Type of encoding.
		/// </summary>
		public MimeEncoding MimeEncoding;

		/// <summary>
		/// Creates object and parse ContentEncoding in the <tt>mimeBase</tt> object.
		/// </summary>
		/// <param name="mimeBase">MimeBase object with Content-Transfer-Encoding.</param>
		public ContentEncoding(MimeBase mimeBase) {
			string encoding = mimeBase.Headers["content-transfer-encoding"];
			// With no Content-Transfer-Encoding header the part is treated as 7bit.
			if (encoding == null) {
				// default content transfer encoding for inline mime message / mime part
				MimeEncoding = MimeEncoding.Bit7;
				return;
			}
			encoding = encoding.ToLower();

			// An unrecognized value leaves MimeEncoding at its default enum value; the field is
			// not set here.
			switch (encoding) {
				case "7bit":
					MimeEncoding = MimeEncoding.Bit7;
					break;
				case "8bit":
					MimeEncoding = MimeEncoding.Bit8;
					break;
				case "quoted-printable":
					MimeEncoding = MimeEncoding.QuotedPrintable;
					break;
				case "base64":
					MimeEncoding = MimeEncoding.Base64;
					break;
			}
		}

		/// <summary>
		/// Creates new instance of ContentEncoding object.
		/// </summary>
		public ContentEncoding() {
		}

		/// <summary>
		/// Creates new instance of ContentEncoding object.
		/// </summary>
		/// <param name="mimeEncoding">Type of encoding.</param>
		public ContentEncoding(MimeEncoding mimeEncoding) {
			this.MimeEncoding = mimeEncoding;
		}

		/// <summary>
		/// Create <tt>Content-transfer-encoding:</tt> header.
		/// </summary>
		/// <returns>Created header string.</returns>
		public string CreateString() {
			if (MimeEncoding == MimeEncoding.Undefined) {
				return string.Empty;
			}
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append("Content-transfer-encoding: ");
			switch (MimeEncoding) {
				case MimeEncoding.QuotedPrintable:
					str.Append("quoted-printable");
					break;
				case MimeEncoding.Base64:
					str.Append("base64");
					break;
				case MimeEncoding.Bit8:
					str.Append("8bit");
					break;
				// Everything but quoted-printable, base64 and Bit8 is written as
				// "7bit".
				default:
					str.Append("7bit");
					break;
			}
			return (str.ToString());
		}
	}
}
