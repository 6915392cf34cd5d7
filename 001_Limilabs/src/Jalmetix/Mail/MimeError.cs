namespace Jalmetix.Mail {
	/// <summary>
	/// MIME parse error description.
	/// </summary>
	public class MimeError {
		/// <summary>
		/// Error message.
		/// </summary>
		public string Message;
		/// <summary>
		/// MIME that was parsed when error occured.
		/// </summary>
		public MimeBase MimeBase;

		/// <summary>
		/// Creates new MimeError object.
		/// </summary>
		/// <param name="message">Error message.</param>
		/// <param name="mimeBase">MIME that was parsed when error occured.</param>
		public MimeError(string message, MimeBase mimeBase) {
			Message = message;
			// This refers to the MIME part being parsed when the error happened, so the error can
			// be traced back to that part.
			this.MimeBase = mimeBase;
		}

		/// <summary>
		/// Returns message error description.
		/// </summary>
		/// <returns>Error details.</returns>
		public override string ToString() {
			return Message;
		}
	}
}
