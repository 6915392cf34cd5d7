namespace Jalmetix.Mail {

	/// <summary>
	/// List of MimeBase objects. 
	/// </summary>
	[System.Serializable()]
	public class MimeBaseList : System.Collections.Generic.List<MimeBase> {

		/// <summary>
		/// Adds MimeBase object to the list. Null is ignored.
		/// </summary>
		/// <param name="mime">Item to add to collection.</param>
		public new void Add(MimeBase mime) {
			// Null is skipped silently so callers can add parse results without checking them.
			if (mime == null) {
				return;
			}
			base.Add(mime);
		}

		/// <summary>
		/// Adds all elements of another list. Null is ignored.
		/// </summary>
		/// <param name="mimeList">Another <tt>MimeBaseList</tt> to add.</param>
		public void AddRange(MimeBaseList mimeList) {
			if (mimeList == null) {
				return;
			}
			for (int i = 0; i < mimeList.Count; i++) {
				// This bypasses the null check in Add, so null elements are copied as they are.
				base.Add(mimeList[i]);
			}
		}

		/// <summary>
		/// Adds all elements of a MimeDataList. Null is ignored.
		/// </summary>
		/// <param name="mimeList">Another <tt>MimeDataList</tt> to add.</param>
		public void AddRange(MimeDataList mimeList) {
			if (mimeList == null) {
				return;
			}
			for (int i = 0; i < mimeList.Count; i++) {
				base.Add(mimeList[i]);
			}
		}
	}
}
