using System;
using Limilabs.Mail.Headers;
using Limilabs.Mail;

namespace Limilabs.Mail.MIME {
	/// <summary>
	/// Represents a Message Disposition Notification
	/// </summary>
	[Serializable]
	public class MimeMessageDispositionNotification : MimeText {

		/// <summary>
		/// This stays null until ParseBody runs, so the indexer works only on a parsed
		/// notification.
		/// </summary>
		private HeaderCollection headerCollection;
		/// <summary>
		/// These header objects read their values from the collection built in ParseBody.
		/// </summary>
		private readonly RecipientHeader finalRecipientHeader = new RecipientHeader("Final-Recipient");
		private readonly OriginalMessageIdHeader originalMessageIdHeader = new OriginalMessageIdHeader("Original-Message-ID");
		private readonly DispositionHeader dispositionHeader = new DispositionHeader();

		/// <summary>
		/// Creates a message disposition notification. Used internally - create
		/// instances using <see cref="MimeFactory"/>
		/// </summary>
		/// <param name="headerCollection">The headers of this part</param>
		internal MimeMessageDispositionNotification(HeaderCollection headerCollection)
			: base(headerCollection) {
		}

		///<summary>
		///This is the identification of the recipient for whom this report
		///was generated.
		///</summary>
		public string FinalRecipient {
			get {
				return finalRecipientHeader.Recipient;
			}
		}

		///<summary>
		///this is the message-identifier of the message for which this
		///report is being submitted.
		///</summary>
		public string OriginalMessageID {
			get {
				return originalMessageIdHeader.MessageId;
			}
		}

		///<summary>
		///Action-mode is required.  It MUST BE either 'manual-action' or
		///'automatic-action'.  'Manual-action' means that the user
		///explicitly instructed that an MDN be sent.
		///'Automatic-action' means that the MDN was sent because of some
		///previously-obtained
		///user instruction as defined above.
		///</summary>
		public DispositonActionMode ActionMode {
			get {
				return dispositionHeader.ActionMode;
			}
		}

		///<summary>
		///Sending-mode is required for message disposition notifications.
		///Its value MUST BE either 'MDN-sent-manually' or
		///'MDN-sent-automatically'.
		///</summary>
		public DispositonSendingMode SendingMode {
			get {
				return dispositionHeader.SendingMode;
			}
		}

		/// <summary>
		/// The message was processed by the message system
		/// </summary>
		public DispositonType Type {
			get {
				return dispositionHeader.DispositionType;
			}
		}

		internal override void ParseBody(MailString body) {
            // The body of a disposition notification is itself a block of header-style fields.
            // base.ParseBody runs first so that Text holds the decoded body. That text is parsed
            // as headers, and then the typed field objects are registered.
            base.ParseBody(body);
			headerCollection = HeaderCollection.Parse(this.Text);
			headerCollection.Set(finalRecipientHeader);
			headerCollection.Set(originalMessageIdHeader);
			headerCollection.Set(dispositionHeader);
		}

		/// <summary>
		/// Gets a field of the notification by its name
		/// </summary>
		/// <param name="name">The name of the field</param>
		public string this[string name] {
			get {
				return headerCollection[name];
			}
		}
	}
}
