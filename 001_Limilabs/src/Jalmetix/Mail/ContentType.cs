using System;
using System.Text;

namespace Limilabs.Mail.Headers {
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
		/// Parses a Content-Type value such as "Text/HTML"; its parameters stay in the header.
		/// A null value means text/plain.
		/// </summary>
		/// <param name="contentType">The type and subtype, without parameters.</param>
		public static ContentType Parse(string contentType) {
			ContentType result = new ContentType();
			result.SetNames(contentType);
			return result;
		}

		/// <summary>
		/// Creates new Content type options object for the given names.
		/// </summary>
		public ContentType(string typeName, string subtypeName) : this(typeName + "/" + subtypeName) {
		}

		private ContentType(string contentType) {
			SetNames(contentType);
		}

		private void SetNames(string contentType) {
			// A missing Content-Type header means text/plain.
			if (contentType == null) {
				SetPlain();
				return;
			}
			contentType = contentType.Trim();

			int k = contentType.IndexOf('/');
			// A value with no '/' counts as undefined, so CreateString will emit no header for it.
			if (k == -1) {
				SetUndefined();
				return;
			}

			// For example, "Text/HTML" gives TypeName "text" and SubtypeName "html". Any
			// parameters are already split off into the header's parameters.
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
						case "signed":
							this.MimeSubtype = MimeSubtype.Signed;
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

		#region Equality
		public override bool Equals(object obj) {
			ContentType other = obj as ContentType;
			return other != null
				&& string.Equals(ToString(), other.ToString(), StringComparison.OrdinalIgnoreCase);
		}

		public override int GetHashCode() {
			return ToString().ToLowerInvariant().GetHashCode();
		}

		public static bool operator ==(ContentType a, ContentType b) {
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}

		public static bool operator !=(ContentType a, ContentType b) {
			return !(a == b);
		}
		#endregion

		#region Known types
		public static readonly ContentType TextPlain = Parse("text/plain");
		public static readonly ContentType TextHtml = Parse("text/html");
		public static readonly ContentType TextCalendar = Parse("text/calendar");
		public static readonly ContentType TextRfc822Headers = Parse("text/rfc822-headers");
		public static readonly ContentType MessageRfc822 = Parse("message/rfc822");
		public static readonly ContentType MessagePartial = Parse("message/partial");
		public static readonly ContentType MessageDeliveryStatus = Parse("message/delivery-status");
		public static readonly ContentType MessageXDeliveryStatus = Parse("message/x-delivery-status");
		public static readonly ContentType MessageDispositionNotification = Parse("message/disposition-notification");
		public static readonly ContentType MultipartMixed = Parse("multipart/mixed");
		public static readonly ContentType MultipartRelated = Parse("multipart/related");
		public static readonly ContentType MultipartAlternative = Parse("multipart/alternative");
		public static readonly ContentType MultipartReport = Parse("multipart/report");
		public static readonly ContentType MultipartSigned = Parse("multipart/signed");
		public static readonly ContentType ApplicationOctetStream = Parse("application/octet-stream");
		public static readonly ContentType ApplicationMsTnef = Parse("application/ms-tnef");
		public static readonly ContentType ApplicationPkcs7Mime = Parse("application/pkcs7-mime");
		public static readonly ContentType ApplicationXPkcs7Mime = Parse("application/x-pkcs7-mime");
		public static readonly ContentType ApplicationPkcs7Signature = Parse("application/pkcs7-signature");
		public static readonly ContentType ApplicationXPkcs7Signature = Parse("application/x-pkcs7-signature");
		public static readonly ContentType TextRtf = Parse("text/rtf");
		public static readonly ContentType ApplicationRtf = Parse("application/rtf");
		public static readonly ContentType TextVCard = Parse("text/vcard");
		public static readonly ContentType TextXVCard = Parse("text/x-vcard");
		public static readonly ContentType ApplicationMacBinhex40 = Parse("application/mac-binhex40");
		public static readonly ContentType ApplicationAppleFile = Parse("application/applefile");

		/// <summary>
		/// Whether the type is Rich Text Format (text/rtf or application/rtf).
		/// </summary>
		public static bool IsRtf(ContentType contentType) {
			return contentType == TextRtf || contentType == ApplicationRtf;
		}

		/// <summary>
		/// Whether the type is text/calendar.
		/// </summary>
		public static bool IsCalendar(ContentType contentType) {
			return contentType == TextCalendar;
		}

		/// <summary>
		/// Whether the type is a business card (text/vcard or text/x-vcard).
		/// </summary>
		public static bool IsVCard(ContentType contentType) {
			return contentType == TextVCard || contentType == TextXVCard;
		}

		/// <summary>
		/// Whether the type is text/*.
		/// </summary>
		public static bool IsText(ContentType contentType) {
			return contentType != null && contentType.MimeType == MimeType.Text;
		}
		#endregion
	}
}
