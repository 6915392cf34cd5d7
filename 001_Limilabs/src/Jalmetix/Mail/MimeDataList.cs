using System.Collections.Specialized;

namespace Jalmetix.Mail {
	/// <summary>
	/// List of MimeData object.
	/// </summary>
	[System.Serializable()]
	public class MimeDataList : System.Collections.Generic.List<MimeData> {
        private HybridDictionary contentIdDictionary;

		#region Constructors
		/// <summary>
		/// Initializes new instance of MimeDataList.
		/// </summary>
		public MimeDataList() {
            this.contentIdDictionary = null;
		}

		/// <summary>
		/// Initializes new instance of MimeDataList, optionally indexed by Content-ID.
		/// </summary>
		/// <param name="contentIdSupport">True to index items by Content-ID.</param>
        public MimeDataList(bool contentIdSupport) {
            if (contentIdSupport) {
                this.contentIdDictionary = new HybridDictionary();
            }
		}
		#endregion
     
		/// <summary>
		/// Get property returns item indexed by Content-ID.
		/// </summary>
        public MimeData this[string cid] {
            get {
                if (cid == null) {
                    return null;
                }
                if (this.contentIdDictionary == null) {
                    // This lookup works only on lists built with contentIdSupport set to true.
                    throw new System.Exception("contentIdDictionary is null, create object with contentIdSupport set to true.");
                }
                
                return (MimeData) contentIdDictionary[cid];
            }
		}

		/// <summary>
		/// Adds MimeData object to the list and indexes it by Content-ID when supported.
		/// </summary>
		/// <param name="mime">Item to add to collection.</param>
		public new void Add(MimeData mime) {
            // Items with no ContentId are only listed, not indexed.
            if (this.contentIdDictionary != null && mime.ContentId != null) {
                // HybridDictionary.Add throws on a repeated ContentId; the throw happens before
                // base.Add, so the item is not listed.
                this.contentIdDictionary.Add(mime.ContentId, mime);
            }
			base.Add(mime);
		}
	}
}
