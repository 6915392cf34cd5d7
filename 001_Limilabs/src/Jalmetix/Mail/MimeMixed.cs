using System;

namespace Jalmetix.Mail {

	/// <summary>
	/// Multipart/Mixed description class.
	/// </summary>
	[Serializable()]
	public class MimeMixed : MimeMultipart {

		#region Constructors
		/// <summary>
		/// Constructor for internal use.
		/// </summary>
		/// <param name="mimeBase">MIME object containing headers and body for parse.</param>
		protected internal MimeMixed(MimeBase mimeBase) : base(mimeBase) {
		}

		/// <summary>
		/// Constructor for public use - creates new instance of MimeMixed object.
		/// </summary>
		public MimeMixed() {
			// Fixes the type to multipart/mixed; the string names stay null, so the header uses
			// the enum names.
			this.ContentType = new ContentType(MimeType.Multipart, MimeSubtype.Mixed);
		}
		#endregion
	}
}
