using System;

namespace Jalmetix.Mail {
	/// <summary>
	/// Summary description for ReportType.
	/// </summary>
	public class ReportType {

		/// <summary>
		/// Mime report type.
		/// </summary>
		public MimeReportType MimeReportType;
		/// <summary>
		/// Name of report type.
		/// </summary>
		public string ReportTypeName;

		/// <summary>
		/// Creates instance of ReportType object.
		/// </summary>
		/// <param name="mimeBase">MimeBase object with multipart/report type.</param>
		public ReportType(MimeBase mimeBase) {

			// A multipart/report part must have a report-type parameter; either missing case
			// throws the same MailException.
			if (mimeBase.ContentType.Options == null) {
				throw new MailException("No Content-Type Report-Type in Multipart/Report message.");
			}
			this.ReportTypeName = mimeBase.ContentType.Options["report-type"];
			if (this.ReportTypeName == null) {
				throw new MailException("No Content-Type Report-Type in Multipart/Report message.");
			}

			// Matching is case-sensitive, unlike ContentType and ContentDisposition, so
			// "Delivery-Status" gives Other.
			switch (this.ReportTypeName) {
				case "delivery-status":
					this.MimeReportType = MimeReportType.DeliveryStatus;
					break;
				default:
					this.MimeReportType = MimeReportType.Other;
					break;
			}
		}

		/// <summary>
		/// ReportType to string.
		/// </summary>
		/// <returns>ReportTypeName.</returns>
		public override string ToString() {
			return this.ReportTypeName;
		}
	}
}
