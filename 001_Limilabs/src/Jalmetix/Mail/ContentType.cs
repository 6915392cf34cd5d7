using System;
using System.Text;

namespace Jalmetix.Mail {
	/// <summary>
	/// Content type options (<tt>Content-Type:</tt>header).
	/// </summary>
	[Serializable()]
	public class ContentType {
		/// <summary>
		/// Type of Mime data. Used in header when <tt>TypeName</tt> is null.
		/// </summary>
		public MimeType MimeType;
		/// <summary>
		/// Subtype of Mime data. Used in header when <tt>SubtypeName</tt> is null.
		/// </summary>
		public MimeSubtype MimeSubtype;
		/// <summary>
		/// Name of Mime data type.
		/// </summary>
		public string TypeName;
		/// <summary>
		/// Name of Mime data sybtype.
		/// </summary>
		public string SubtypeName;
		/// <summary>
		/// Mime data options.
		/// </summary>
		public StringOptions Options = new StringOptions();

		#region Cosntructors
		/// <summary>
		/// Creates new Content type options object.
		/// </summary>
		public ContentType() {
			this.MimeType = MimeType.None;
			this.MimeSubtype = MimeSubtype.None;
		}
		/// <summary>
		/// Creates new Content type options object.
		/// </summary>
		/// <param name="mimeType">Content MIME type.</param>
		/// <param name="mimeSubtype">Content subtype.</param>
		public ContentType(MimeType mimeType, MimeSubtype mimeSubtype) {
			this.MimeType = mimeType;
			this.MimeSubtype = mimeSubtype;
		}
		/// <summary>
		/// Creates new Content type options object.
		/// </summary>
		/// <param name="typeName">Content MIME type</param>
		/// <param name="subtypeName">Content MIME subtype</param>
		public ContentType(string typeName, string subtypeName) {
			this.TypeName = typeName;
			this.SubtypeName = subtypeName;
		}

		private void SetPlain() {
			this.MimeType = MimeType.Text;
			this.MimeSubtype = MimeSubtype.Plain;
			this.TypeName = "text";
			this.SubtypeName = "plain";
		}
		private void SetUndefined() {
			this.MimeType = MimeType.None;
			this.MimeSubtype = MimeSubtype.None;
			this.TypeName = null;
			this.SubtypeName = null;
		}

		/// <summary>
		/// Creates new Content type options object and parse ContentType in the <tt>mimeBase</tt> object.
		/// </summary>
		/// <param name="mimeBase">Content MIME type</param>
		/// <exception cref="System.ArgumentNullException">mimeBase == null</exception>
		public ContentType(MimeBase mimeBase) {
			if (mimeBase == null) {
				throw new ArgumentNullException("mimeBase");
			}

			// The Options object holds the full type under "content-type" and the parameters under
			// their own names.
			this.Options = mimeBase.GetOptions("content-type", true);
			// A missing Content-Type header means text/plain.
			if (this.Options == null) {
				SetPlain();
				return;
			}
			string contentType = this.Options["content-type"];

			int k = contentType.IndexOf('/');
			// A value with no '/' counts as undefined, so CreateString will emit no header for it.
			if (k == -1) {
				SetUndefined();
				return;
			}

			// For example, "Text/HTML" gives TypeName "text" and SubtypeName "html". Any
			// parameters are already split off into Options.
			this.TypeName = contentType.Substring(0, k).ToLower();
			this.SubtypeName = contentType.Substring(k+1).ToLower();

			// Other is the fallback; the switch below only narrows it for known names, and the
			// string names stay set so the header can still be written for unknown types.
			this.MimeType = MimeType.Other;
			this.MimeSubtype = MimeSubtype.Other;

			switch (this.TypeName) {
				case "text":
					this.MimeType = MimeType.Text;
					switch (this.SubtypeName) {
						case "plain":
							this.MimeSubtype = MimeSubtype.Plain;
							break;
						case "html":
							this.MimeSubtype = MimeSubtype.Html;
							break;
						default:
							break;
					}
					break;
				case "multipart":
					this.MimeType = MimeType.Multipart;
					switch (this.SubtypeName) {
						case "related":
							this.MimeSubtype = MimeSubtype.Related;
							break;
						case "alternative":
							this.MimeSubtype = MimeSubtype.Alternative;
							break;
						case "mixed":
							this.MimeSubtype = MimeSubtype.Mixed;
							break;
						case "digest":
							this.MimeSubtype = MimeSubtype.Digest;
							break;
						case "report":
							this.MimeSubtype = MimeSubtype.Report;
							break;
						default:
							break;
					}
					break;
				case "image":
					this.MimeType = MimeType.Image;
					switch (this.SubtypeName) {
						case "gif":
							this.MimeSubtype = MimeSubtype.Gif;
							break;
						case "jpeg":
							this.MimeSubtype = MimeSubtype.Jpeg;
							break;
						default:
							break;
					}
					break;
				case "message":
					this.MimeType = MimeType.Message;
					switch (this.SubtypeName) {
						case "rfc822":
							this.MimeSubtype = MimeSubtype.Rfc822;
							break;
						case "delivery-status":
							this.MimeSubtype = MimeSubtype.DeliveryStatus;
							break;
						default:
							break;
					}
					break;
				case "application":
					this.MimeType = MimeType.Application;
					switch (this.SubtypeName) {
						case "x-zip-compressed":
							this.MimeSubtype = MimeSubtype.XZipCompressed;
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}
		}
		#endregion

		#region CreateString
		/// <summary>
		/// Create <tt>Content-Type:</tt>header string.
		/// </summary>
		/// <returns>Created content-type header string.</returns>
		public string CreateString() {
			// If either half is None, no Content-type header is written at all.
			if (this.MimeType == MimeType.None || this.MimeSubtype == MimeSubtype.None) {
				return string.Empty;
			}
			StringBuilder str = new System.Text.StringBuilder(32);
			str.Append("Content-type: ");
			// The string names win over the enums. The enum fallback writes the member name as-is,
			// for example "Text/Plain".
			if (this.TypeName == null) {
				str.Append(this.MimeType.ToString());
			} else {
				str.Append(this.TypeName);
			}
			str.Append('/');
			if (this.SubtypeName == null) {
				str.Append(this.MimeSubtype.ToString());
			} else {
				str.Append(this.SubtypeName);
			}

			// Every entry in Options is written as a parameter, including the "content-type" entry
			// left there by the parsing constructor. Values are written unquoted.
			if (this.Options != null && this.Options.Count != 0) {
				System.Collections.Generic.Dictionary<string, string>.Enumerator enumerator;
				enumerator = this.Options.GetEnumerator();
				while (enumerator.MoveNext()) {
					str.AppendFormat(";\t\r\n {0}={1}", enumerator.Current.Key, enumerator.Current.Value);
				}
			}
			return str.ToString();
		}
		#endregion

		#region ToString()
		/// <summary>
		/// Returns ContentType name.
		/// </summary>
		/// <returns>Returns ContentType name.</returns>
		public override string ToString() {
			StringBuilder str = new System.Text.StringBuilder(32);
			if (this.TypeName == null) {
				str.Append("none");
			} else {
				str.Append(this.TypeName);
			}
			str.Append('/');
			if (this.SubtypeName == null) {
				str.Append("none");
			} else {
				str.Append(this.SubtypeName);
			}
			return str.ToString();
		}
		#endregion
	}
}
