using System;
using System.Text;

namespace Jalmetix.Mail {
	/// <summary>
	/// Summary description for ContentDisposition.
	/// </summary>
	[Serializable()]
	public class ContentDisposition {
		/// <summary>
		/// MIME disposition.
		/// </summary>
		public MimeDisposition MimeDisposition;
		/// <summary>
		/// Disposition name used only when MimeDisposition is Other.
		/// </summary>
		public string DispositionName;
		/// <summary>
		/// Filename in disposition directive.
		/// </summary>
		public string FileName;
		/// <summary>
		/// StringOptions object with disposition options.
		/// </summary>
		public StringOptions Options;

		#region Cosntructors
		/// <summary>
		/// Parses Content-Disposition from mailBase object.
		/// </summary>
		/// <param name="mimeBase">MimeBase object with Content-Disposition header entry.</param>
		/// <exception cref="System.ArgumentNullException">Occures when mimeBase == null.</exception>
		public ContentDisposition(MimeBase mimeBase) {
			if (mimeBase == null) {
				throw new ArgumentNullException("mimeBase");
			}

			// The Options object holds the main value under the header's own name,
			// "content-disposition", and the parameters under their own names.
			Options = mimeBase.GetOptions("content-disposition", true);
			// With no header at all, the disposition is None, and CreateString will then throw.
			if (Options == null) {
				this.MimeDisposition = MimeDisposition.None;
				Options = null;
				DispositionName = null;
				return;
			}

			DispositionName = Options["content-disposition"];
			if (DispositionName != null) {
				// The value is lowercased so matching is case-insensitive; DispositionName is kept
				// lowercased too.
				DispositionName = DispositionName.ToLower();
			}

			switch (DispositionName) {
				case "inline":
					this.MimeDisposition = MimeDisposition.Inline;
					break;
				case "attachment":
					this.MimeDisposition = MimeDisposition.Attachment;
					break;
				// A null or unknown name falls through to Other, and ToString then returns that
				// name (possibly null).
				default:
					this.MimeDisposition = MimeDisposition.Other;
					break;
			}
			FileName = Options.GetHeaderValue("filename");
		}

		/// <summary>
		/// Initializes new instance of ContentDispositio object.
		/// </summary>
		public ContentDisposition() {
		}

		/// <summary>
		/// Initializes new instance of ContentDispositio object.
		/// </summary>
		/// <param name="disposition">MIME disposition</param>
		public ContentDisposition(MimeDisposition disposition) {
			this.MimeDisposition = disposition;
		}
		#endregion

		#region CreateString
		/// <summary>
		/// Create Content-Disposition header string
		/// </summary>
		/// <returns>Created Content-Disposition header string and line end.</returns>
		public virtual string CreateString() {
			StringBuilder sb = new StringBuilder();
			sb.Append("Content-disposition: ");
			switch (this.MimeDisposition) {
				case MimeDisposition.Inline:
					sb.Append("inline");
					break;
				case MimeDisposition.Attachment:
					sb.Append("attachment");
					break;
				case MimeDisposition.Other:
					sb.Append(DispositionName);
					break;
				default:
					// None has no header form, so serializing a disposition that was never set is
					// refused.
					throw new InvalidOperationException();
			}
			if (FileName != null) {
				// The file name is written as-is inside quotes, with no escaping or encoding.
				sb.Append(";\r\n\tFileName=\"");
				sb.Append(FileName);
				sb.Append('"');
			}
			return sb.ToString();
		}
		#endregion

		#region ToString()
		/// <summary>
		/// Returns MimeDisposition informaction.
		/// </summary>
		/// <returns>Returns MimeDisposition informaction.</returns>
		public override string ToString() {
			if (this.MimeDisposition == MimeDisposition.None) {
				return "none";
			}
			return DispositionName;
		}
		#endregion
	}
}
