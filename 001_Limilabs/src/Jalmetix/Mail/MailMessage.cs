using System;
using System.Text;
using Jalmetix.License;
using Jalmetix.Client;
using System.Globalization;

namespace Jalmetix.Mail {
	/// <summary>
	/// Mail message.
	/// </summary>
	[Serializable()]
	public class MailMessage {
        protected internal CryptoLicense License;

		#region Fields
		private string subject;
		/// <summary>
		/// Gets or sets message subject.
		/// </summary>
		public string Subject {
			get {
				return subject;
			}
			set {
                subject = value;
				if (value != null) {
                    // The subject header key comes from LicenseStrings using License, not from a
                    // literal, so it depends on the constructor having set License.
                    Mime.Headers[LicenseStrings.Get(LicenseStringId.Subject, License)] = HeaderCoding.Encode(value, Encoding.UTF8);
				}
			}
		}
		private MailBoxList from;
		/// <summary>
		/// Gets or sets message authors.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">Throws when value == null.</exception>
		public MailBoxList From {
			get {
				return from;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				from = value;
				// Each recipient setter writes both the field and the header so they stay in sync.
				// Both must be set before a message is written.
				Mime.Headers["from"] = value.CreateString();
			}
		}

		private MailBox sender;
		/// <summary>
		/// Gets or sets the Sender of message.
		/// </summary>
		public MailBox Sender {
			get {
				return sender;
			}
			set {
				sender = value;
				if (value != null) {
					Mime.Headers["sender"] = value.CreateString();
				}
			}
		}

		private MailBoxList replyTo;
		/// <summary>
		/// Gets or sets e-mail address of reply.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">Throws when value == null.</exception>
		public MailBoxList ReplyTo {
			get {
				return replyTo;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				replyTo = value;
				Mime.Headers["reply-to"] = value.CreateString();
			}
		}

		private MailBoxList	to;
		/// <summary>
		/// Gets or sets e-mail addresses of Message Recipients.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">Throws when value == null.</exception>
		public MailBoxList To {
			get {
				return to;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				to = value;
				Mime.Headers["to"] = value.CreateString();
			}
		}

		private MailBoxList cc;
		/// <summary>
		/// Gets or sets carbon copy destination for message.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">Throws when value == null.</exception>
		public MailBoxList Cc {
			get {
				return cc;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				cc = value;
				Mime.Headers["cc"] = value.CreateString();
			}
		}

		private MailBoxList bcc;
		/// <summary>
		/// Gets or sets blind carbon copy destination for message.
		/// The bcc header of the MIME message is left empty.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">Throws when value == null.</exception>
		public MailBoxList Bcc {
			get {
				return bcc;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				bcc = value;
				// The Bcc recipients are kept only in the field. The header is cleared so they
				// never appear in the output.
				Mime.Headers["bcc"] = "";
			}
		}

		private MailBoxList	notificationTo;
		/// <summary>
		/// Gets or sets e-mail address where notification should be sent.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">Throws when value == null.</exception>
		public MailBoxList NotificationTo {
			get {
				return notificationTo;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				notificationTo = value;
				Mime.Headers["disposition-notification-to"] = value.CreateString();
			}
		}

		private DateTime date = DateTime.MinValue;
		/// <summary>
		/// Gets or sets date of the message.
		/// </summary>
		public DateTime Date {
			get {
				return this.date;
			}
			set {
				this.date = value;
				// The time zone is written with "zzzz", for example "+02:00", and the invariant
				// culture keeps day and month names in English.
				Mime.Headers["date"] = value.ToString("ddd, dd MMM yyyy HH:mm:ss zzzz", DateTimeFormatInfo.InvariantInfo);
			}
		}

		private Importance importance = Importance.Normal;
		/// <summary>
		/// Gets or sets message importance.
		/// </summary>
		/// <exception cref="System.ArgumentException">Throws when value == Importance.Unknown.</exception>
		public Importance Importance {
			get {
				return importance;
			}
			set {
				// Unknown only stands for a header that could not be parsed; it cannot be set.
				if (value == Importance.Unknown) {
					throw new ArgumentException("value");
				}
                importance = value;
				Mime.Headers["importance"] = value.ToString();
			}
		}
		private Priority priority = Priority.Normal;
		/// <summary>
		/// Gets or sets message priority.
		/// </summary>
		/// <exception cref="System.ArgumentException">Throws when value == Priority.Unknown.</exception>
		public Priority Priority {
			get {
				return priority;
			}
			set {
				if (value == Priority.Unknown) {
					throw new ArgumentException("value");
				}
                priority = value;
				Mime.Headers["priority"] = value.ToString();
			}
		}
		[NonSerialized]
        public MimeErrorList errorList = new MimeErrorList();
		#endregion

		#region Constructors
		/// <summary>
		/// Create new instance MailMessage object.
		/// </summary>
		public MailMessage() {
            // License is checked before any header property is used, because the Subject key
            // lookup needs it.
            License = Jalmetix.License.CryptoLicenseProvider.Validate(this.GetType(), true);
            
            from = new MailBoxList();
			replyTo = new MailBoxList();
			to = new MailBoxList();
			cc = new MailBoxList();
			bcc = new MailBoxList();
            notificationTo = new MailBoxList();
		}
		#endregion

		#region Parser
		/// <summary>
		/// Create MailMessage object from string.
		/// </summary>
		/// <param name="message">String to parse.</param>
		/// <returns>New MailMessage object.</returns>
		/// <exception cref="Jalmetix.Mail.MailException">Throws when message == null or there is problem with parsing.</exception>
		public static MailMessage Parse(string message) {
			if (message == null) {
				throw new MailException("'message' can NOT be null");
			}
			MailMessage m = new MailMessage();
			// Mime must be assigned before ParseMailHeaders, which reads every header from it.
			m.Mime = MimeFactory.Create(message, m);
			m.ParseMailHeaders();
			return m;
		}
		/// <summary>
		/// Create MailMessage object from string.
		/// </summary>
		/// <param name="message">String with message header to parse.</param>
		/// <returns>New MailMessage object.</returns>
		public static MailMessage ParseHeader(string message) {
			if (message == null) {
				throw new MailException("'message' can NOT be null");
			}
			MailMessage m = new MailMessage();
			// Only the headers are parsed here, with a plain MimeBase and no factory dispatch on
			// body type.
			m.Mime = new MimeBase(message, m);
			m.ParseMailHeaders();
			return m;
		}

		/// <summary>
		/// Create MailMessage object from Pop3MultiLineResponse object.
		/// </summary>
		/// <param name="response">Pop3MultiLineResponse to parse.</param>
		/// <returns>New MailMessage object.</returns>
		/// <exception cref="System.ArgumentNullException">Throws when response == null.</exception>
		/// <exception cref="Jalmetix.Mail.MailException">Throws when there is problem with parsing.</exception>
		public static MailMessage Parse(Pop3MultiLineResponse response) {
			if (response == null) {
				throw new ArgumentNullException("response");
			}
			if (response.Status != Pop3Response.StatusCode.Positive) {
				throw new MailException("Negative reponse status");
			}
			if (response.Message == null) {
				throw new MailException("'response.Message' can NOT be null");
			}
			MailMessage m = new MailMessage();
			m.Mime = MimeFactory.Create(response.Message, m);
			m.ParseMailHeaders();
			return m;
		}

		/// <summary>
		/// Parse mail headers
		/// </summary>
		public void ParseMailHeaders() {
            // Fields are assigned directly, not through the setters, so parsing does not rewrite
            // the headers it reads.
            this.subject = HeaderCoding.Decode(Mime.Headers[LicenseStrings.Get(LicenseStringId.Subject, License)]);
			
			from = MailBoxList.Parse(HeaderCoding.RemoveComments(Mime.Headers["from"]));
			sender = MailBox.Parse(HeaderCoding.RemoveComments(Mime.Headers["sender"]));
			replyTo = MailBoxList.Parse(HeaderCoding.RemoveComments(Mime.Headers["reply-to"]));
			to = MailBoxList.Parse(HeaderCoding.RemoveComments(Mime.Headers["to"]));
			cc = MailBoxList.Parse(HeaderCoding.RemoveComments(Mime.Headers["cc"]));
			bcc = MailBoxList.Parse(HeaderCoding.RemoveComments(Mime.Headers["bcc"]));
			this.notificationTo = MailBoxList.Parse(HeaderCoding.RemoveComments(Mime.Headers["disposition-notification-to"]));
			// A missing or unparsable date gives DateTime.MinValue and adds an entry to errorList
			// instead of throwing.
			this.date = ParseDate(HeaderCoding.RemoveComments(Mime.Headers["date"]));
			
            this.importance = GetImportance();
			this.priority = GetPriority();
		}


		/// <summary>
		/// Get Importance directive value.
		/// </summary>
		/// <returns>Importance object.</returns>
		/// <remarks>Returns Importance.Normal when header is not present.</remarks>
		private Importance GetImportance() {
			string importance = Mime.Headers["importance"];
			if (importance == null) {
				return Importance.Normal;
			}
			try {
				// An unrecognized value gives Unknown, which the setter will not accept back.
				return (Importance)Enum.Parse(typeof(Importance), HeaderCoding.RemoveComments(importance), true);
			} catch {
				return Importance.Unknown;
			}
		}

		/// <summary>
		/// Get Priority directive value.
		/// </summary>
		/// <returns>Priority object.</returns>
		/// <remarks>Returns Priority.Normal when header is not present.</remarks>
		private Priority GetPriority() {
			string priority = Mime.Headers["priority"];
			if (priority == null) {
				return Priority.Normal;
			}
			try {
				return (Priority)Enum.Parse(typeof(Priority), HeaderCoding.RemoveComments(priority), true);
			} catch {
				return Priority.Unknown;
			}
		}
		/// <summary>
		/// Possible message date formats.
		/// </summary>
		private static string[] mimeFormats = new string[]{
			"ddd, %d MMM yyyy HH:mm:ss zzzz",
			"ddd, %d MMM yyyy HH:mm zzzz",
			"%d MMM yyyy HH:mm:ss zzzz",
			"%d MMM yyyy HH:mm zzzz",
			"ddd, %d MMM yyyy HH:mm:ss UT",
			"ddd, %d MMM yyyy HH:mm:ss GMT",
			"ddd, %d MMM yyyy HH:mm UT",
			"ddd, %d MMM yyyy HH:mm GMT",
			"ddd, MMM %d yyyy HH:mm:ss zzzz"
		};

        public MimeBase Mime;

		/// <summary>
		/// Parse date from Date: header.
		/// </summary>
		/// <param name="dateString">Date header string.</param>
		/// <returns>Event when the message was sent</returns>
		public DateTime ParseDate(string dateString) {
			if (dateString == null) {
				errorList.Add("No date string.", Mime);
				return DateTime.MinValue;
			}
			try {
				return DateTime.ParseExact(
					dateString,
					mimeFormats,
					DateTimeFormatInfo.InvariantInfo,
					DateTimeStyles.AllowWhiteSpaces
				);
			} catch (FormatException) {
				try {
					// The fallback reads the invariant culture's names, whatever the machine's culture.
					return DateTime.Parse(dateString, DateTimeFormatInfo.InvariantInfo);
				} catch (FormatException) {
				}
				errorList.Add("Incorrect date format.", Mime);
				return DateTime.MinValue;
			}
		}
		#endregion

		#region CreateString
		/// <summary>
		/// Create MIME message as a string.
		/// </summary>
		/// <returns></returns>
		public string CreateString() {
			StringBuilder str = new StringBuilder();
			str.Append(Mime.CreateString());
			str.Append("\r\n");

			return str.ToString();
		}
		#endregion

		/// <summary>
		/// MailMessage object to string.
		/// </summary>
		/// <returns>Object textual informations.</returns>
		public override string ToString() {
			StringBuilder str = new StringBuilder();
			str.Append("subject:" + Subject);
			str.Append("\nfrom:" + From);
			str.Append("\nsender:" + Sender);
			str.Append("\nrepyTo:" + ReplyTo);
			str.Append("\nto:" + To);
			str.Append("\ncc:" + Cc);
			str.Append("\ndate:" + Date);
			str.Append('\n');
			str.Append(Mime.ToString());
			return str.ToString();
		}
	}
}
