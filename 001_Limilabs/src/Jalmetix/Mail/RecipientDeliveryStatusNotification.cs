using System;
using System.Collections.Generic;
using Limilabs.Mail.Headers;
using Limilabs.Mail;

namespace Limilabs.Mail.MIME {
	/// <summary>
	/// Describes the Delivery Status Notification related to one Recipient
	/// </summary>
	public class RecipientDeliveryStatusNotification {
		
		private readonly HeaderCollection headerCollection;
		private readonly RecipientHeader originalRecipientHeader
			= new RecipientHeader("Original-Recipient");
		private readonly RecipientHeader finalRecipientHeader 
			= new RecipientHeader("Final-Recipient");
		private readonly ActionHeader actionHeader = new ActionHeader();
		private readonly UniStructuredHeader diagnosticCodeHeader
			= new UniStructuredHeader("Diagnostic-Code");
		private readonly UniStructuredHeader statusHeader
			= new UniStructuredHeader("Status");

		internal RecipientDeliveryStatusNotification(List<string> lines) {
			// lines holds one recipient's block of fields. The typed header objects are added
			// after the collection is built so that they read the parsed values. The indexer still
			// returns fields that have no typed property.
			headerCollection = HeaderCollection.Parse(lines);
			headerCollection.Set(actionHeader);
			headerCollection.Set(diagnosticCodeHeader);
			headerCollection.Set(statusHeader);
			headerCollection.Set(originalRecipientHeader);
			headerCollection.Set(finalRecipientHeader);
		}

		/// <summary>
		/// The action which occured
		/// </summary>
		public DSNAction Action {
			get {
				return actionHeader.Action;
			}
		}

		/// <summary>
		/// This is the recipients diagnostic error code
		/// </summary>
		public string DiagnosticCode {
			get {
				return diagnosticCodeHeader.Value;
			}
		}

		/// <summary>
		/// The status code for the Recipient
		/// </summary>
		public string Status {
			get {
				return statusHeader.Value;
			}
		}

		/// <summary>
		/// This is the original recipient address as specified by the sender of the message
		/// </summary>
		public string OriginalRecipient {
			get {
				return originalRecipientHeader.Recipient;
			}
		}

		/// <summary>
		/// This is the recipient for which this DSN applies.  This field must be present in all DSNs.
		/// </summary>
		public string FinalRecipient {
			get {
				return finalRecipientHeader.Recipient;
			}
		}

		/// <summary>
		/// Gets a header from the header collection
		/// </summary>
		/// <param name="name">The name of the header</param>
		public string this[string name] {
			get {
				return headerCollection[name];
			}
		}
	}
}
