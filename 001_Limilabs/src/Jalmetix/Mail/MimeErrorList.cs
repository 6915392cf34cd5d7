namespace Jalmetix.Mail {
	/// <summary>
	/// List of MIME parse errors.
	/// </summary>
	public class MimeErrorList : System.Collections.Generic.List<MimeError> {
		/// <summary>
		/// Adds new error to list.
		/// </summary>
		/// <param name="message">Error message.</param>
		/// <param name="mimeBase">MIME that was parsed when the error occured.</param>
		public void Add(string message, MimeBase mimeBase) {
			// This wraps the message and part in a MimeError so callers do not have to build one.
			base.Add(new MimeError(message, mimeBase));
		}
	}
}
