using System;
using Limilabs.Mail.Headers;
using Limilabs.Mail;

namespace Limilabs.Mail.MIME {
	/// <summary>
	/// Class holds information regarding a reported mail. 
	/// </summary>
	[Serializable]
	public class MimeReport : MimeMultipart {


		internal MimeReport(HeaderCollection headerCollection)
			: base(headerCollection) {
		}
        
		/// <summary>
		/// The type of of the report. Follows RFC 1892
		/// </summary>
		public MimeReportType ReportType {
			get {
				// A new value is built from the report-type parameter on every read.
				return new MimeReportType(ContentTypeHeader["report-type"]);
			}
			set {
				ContentTypeHeader["report-type"] = value.Name;
			}
		}

		/// <summary>
		/// Gets a human readable description of why delivery of the original message failed
		/// </summary>
		public MimeBase Description {
			get {
				// At least two parts are required, even though only the first is returned.
				if(Parts.Count < 2) {
					throw new MailException("Cannot find Description of undelivered message. Make sure the message contains this part");
				}
				return Parts[0];
			}
		}

		/// <summary>
		/// Gets the Delivery Status Notification part of the MIME message. May return null if not available. 
		/// </summary>
		public MimeDeliveryStatusNotification DeliveryStatusNotification {
			get {
			    // Returns the first part of that type, or null.
			    return (MimeDeliveryStatusNotification)Parts.Find(p => p is MimeDeliveryStatusNotification);
			}
		}

		/// <summary>
		/// Gets the Message Disposition Notification part of the MIME message. May return null if not available.
		/// </summary>
		public MimeMessageDispositionNotification MessageDispositionNotification {
			get {
			    return (MimeMessageDispositionNotification)Parts.Find(p => p is MimeMessageDispositionNotification);
			}
		}

		/// <summary>
		/// Gets the original message. May return null if not available.
		/// 
		/// Use this to identify which message could not be sent or was notified about.
		/// </summary>
		public IMail GetMailMessage() {
		    var email = (MimeText)Parts.Find(p => p.ContentType == ContentType.MessageRfc822 || p.ContentType == ContentType.TextRfc822Headers);
            return email == null ? null : new MailBuilder().CreateFromEml(email.Text);
		}
	}
}
