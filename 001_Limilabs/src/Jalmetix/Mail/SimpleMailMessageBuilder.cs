using System;
using System.Security.Cryptography.X509Certificates;
using Jalmetix.Mail.Headers;
using Jalmetix.Mail.Headers.Constants;
using System.Collections.Generic;

namespace Jalmetix.Mail
{
    using StringDictionary = Dictionary<string, string>;

    /// <summary>
    /// Class used to build SimpleMailMessage.
    /// </summary>
    public class SimpleMailMessageBuilder
    {
        /// <summary>
        /// Initializes the SimpleMailMessage class.
        /// </summary>
        public SimpleMailMessageBuilder() {
            // Defaults to local time; callers can set null to leave the date unset.
            Date = DateTime.Now;
        }

        #region privates

        string _text;
        string _html;

        X509Certificate2 _certificate;
        bool _sign;

        string _subject;
        string _messageId;
        string _inReplyTo;

        MailBox _sender;

        DateTime? _date;

        MimeImportance? _importance;
        MimePriority? _priority;
        readonly List<MimeBase> _attachments = new List<MimeBase>();
        readonly List<MimeBase> _visuals = new List<MimeBase>();
        readonly StringDictionary _additionalHeaders = new StringDictionary();

        readonly MailBoxList _from = new MailBoxList();
        readonly MailBoxList _replyTo = new MailBoxList();
        readonly MailBoxList _to = new MailBoxList();
        readonly MailBoxList _cc = new MailBoxList();
        readonly MailBoxList _bcc = new MailBoxList();
        readonly MailBoxList _notificationTo = new MailBoxList();

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the message's subject.
        /// </summary>
        public string Subject {
            get { return _subject; }
            set { _subject = value; }
        }

        /// <summary>
        /// Gets or sets the message-ID.
        /// </summary>
        public string MessageID {
            get { return _messageId; }
            set { _messageId = value; }
        }

        /// <summary>
        /// Gets or sets the In-Reply-To value.
        /// </summary>
        public string InReplyTo {
            get { return _inReplyTo; }
            set { _inReplyTo = value; }
        }

        /// <summary>
        /// Gets От collection.
        /// </summary>
        public IMailBoxList From {
            get { return _from; }
        }

        /// <summary>
        /// Gets or sets message sender.
        /// </summary>
        public MailBox Sender {
            get { return _sender; }
            set { _sender = value; }
        }

        /// <summary>
        /// Gets Reply-To.
        /// </summary>
        public IMailBoxList ReplyTo {
            get { return _replyTo; }
        }

        /// <summary>
        /// Gets a collection of message recipients.
        /// </summary>
        public IMailBoxList To {
            get { return _to; }
        }

        /// <summary>
        /// Gets a collection of CC recipients.
        /// </summary>
        public IMailBoxList Cc {
            get { return _cc; }
        }

        /// <summary>
        /// Gets a collection of BCC recipients.
        /// </summary>
        public IMailBoxList Bcc {
            get { return _bcc; }
        }

        /// <summary>
        /// Gets the notification target (where notification should be send).
        /// </summary>
        public IMailBoxList NotificationTo {
            get { return _notificationTo; }
        }

        /// <summary>
        /// Gets or sets the Date of message.
        /// </summary>
        public DateTime? Date {
            get { return _date; }
            set { _date = value; }
        }

        /// <summary>
        /// Gets or sets the importance of the message.
        /// </summary>
        public MimeImportance? Importance {
            get { return _importance; }
            set { _importance = value; }
        }

        /// <summary>
        /// Gets or sets the priority of the message.
        /// </summary>
        public MimePriority? Priority {
            get { return _priority; }
            set { _priority = value; }
        }

        /// <summary>
        /// Signs all text and data in message with a certificate.
        /// </summary>
        /// <param name="certificate">certificate to be used to sign message</param>
        /// <remarks>If certificate has no associated private key, it cannot be used to sign message.</remarks>
        public void SignWith(X509Certificate2 certificate) {
            this._certificate = certificate;
            this._sign = true;
        }

        /// <summary>
        /// Gets additional headers
        /// </summary>
        public StringDictionary AdditionalHeaders {
            get { return _additionalHeaders; }
        }

        #endregion

        /// <summary>
        /// Sets the plaintext message body.
        /// </summary>
        /// <param name="text">text to be used</param>
        /// <remarks>Text may contain non-ascii characters. SimpleMailMessage performs charset encoding automaticly.</remarks>
        public void SetTextData(string text) {
            _text = text;
        }

        /// <summary>
        /// Sets HTML message body.
        /// </summary>
        /// <param name="html">html to be used</param>
        /// <remarks>
        /// If alternative html-only data (only with html text and master <see cref="ISimpleMailMessage.TextData"/>=null) is used 
        /// SimpleMailMessage generates and enclose plain text message based on html data.
        /// </remarks>
        public void SetHtmlData(string html) {
            _html = html;
        }

        /// <summary>
        /// Adds attachment with custom filename.
        /// </summary>
        /// <param name="mime">The MIME file.</param>
        public void AddAttachment(MimeData mime) {
            // Changes the disposition on the passed object itself, so the same instance added as a
            // visual would be overwritten.
            mime.ContentDisposition.Value = MimeDisposition.Attachment;
            this._attachments.Add(mime);
        }

        /// <summary>
        /// Adds an attachment.
        /// </summary>
        /// <param name="fileName">filename</param>
        public MimeData AddAttachment(string fileName) {
            var mime = new MimeFactory().CreateMimeData();
            mime.LoadFromFile(fileName);

            AddAttachment(mime);
            return mime;
        }

        /// <summary>
        /// Adds an attachment.
        /// </summary>
        /// <param name="data">data to be embeeded as attachment</param>
        public MimeData AddAttachment(byte[] data) {
            var mime = new MimeFactory().CreateMimeData();
            mime.Data = data;

            AddAttachment(mime);
            return mime;
        }

        /// <summary>
        /// Adds a visual for message body.
        /// </summary>
        /// <param name="mime">The MIME file.</param>
        public void AddVisual(MimeData mime) {
            // Marks the part inline so it can be referenced from the HTML, usually through a cid:
            // link.
            mime.ContentDisposition.Value = MimeDisposition.Inline;
            this._visuals.Add(mime);
        }

        /// <summary>
        /// Adds a visual for a message body.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public MimeData AddVisual(string fileName) {
            var mime = new MimeFactory().CreateMimeData();
            mime.LoadFromFile(fileName);

            AddVisual(mime);
            return mime;
        }

        /// <summary>
        /// Adds a visual for message body.
        /// </summary>
        /// <param name="data">data of the file to be embeeded</param>
        public MimeData AddVisual(byte[] data) {
            var mime = new MimeFactory().CreateMimeData();
            mime.Data = data;

            AddVisual(mime);
            return mime;
        }

        /// <summary>
        /// Creates the message.
        /// </summary>
        /// <returns></returns>
        public ISimpleMailMessage Create() {
            // The body tree is built first; headers are copied afterwards onto the loaded message.
            var factory = new MimeDocumentFactory();
            var document = factory.CreateMimeDocument(BuildBody());

            var ml = new MessageLoader(document);
            var mail = ml.Load();

            // Must run after Load, because it writes into mail.Document.Root.
            CopyHeaders(mail);

            return mail;
        }

        void CopyHeaders(ISimpleMailMessage mail) {
            mail.Subject = Subject;
            mail.Sender = Sender;
            mail.From.AddRange(From);
            mail.ReplyTo.AddRange(ReplyTo);
            mail.To.AddRange(To);
            mail.Cc.AddRange(Cc);
            mail.Bcc.AddRange(Bcc);
            mail.NotificationTo.AddRange(NotificationTo);
            mail.Importance = Importance;
            mail.Priority = Priority;
            mail.Date = Date;
            mail.MessageID = MessageID;
            mail.InReplyTo = InReplyTo;

            foreach (var pair in _additionalHeaders) {
                // Additional headers are applied last, so they overwrite any same-named header set
                // above.
                mail.Document.Root.Headers[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Nests the parts from inside out: alternative, then related for visuals, then mixed for
        /// attachments, then signed. Changing this order changes the MIME structure.
        /// </summary>
        MimeBase BuildBody() {
            var factory = new MimeFactory();

            MimeBase textData;

            // Alternative is used only when both text and HTML are non-empty.
            if (HasText) {
                //2 alternatives are available plainText / htmlText

                var alternative = factory.CreateMimeAlternative();
                alternative.Parts.Add(CreateTextPart());
                alternative.Parts.Add(CreateHtmlPart());
                textData = alternative;
            } else if (!string.IsNullOrEmpty(_html)) {
                // only html
                textData = CreateHtmlPart();
            } else {
                // Setting the empty string here is persistent, so it also affects later calls to
                // Create.
                if (_text == null) { //if null -> part always empty (no prod message = part with empty line) 
                    _text = "";
                }

                textData = CreateTextPart(); // only plain text 
            }

            if (_visuals.Count > 0) // ...and visuals
            {
                var relative = factory.CreateMimeRelated(textData);
                relative.Parts.AddRange(_visuals);
                textData = relative;
            }

            if (_attachments.Count > 0) // and attachments
            {
                var mixed = factory.CreateMimeMixed(textData);
                mixed.Parts.AddRange(_attachments);
                textData = mixed;
            }

            if (_sign) // sign if requested
            {
                // Signing wraps the whole tree built so far, attachments included; a null
                // certificate is passed on unchecked.
                textData = factory.CreateMimeSigned(textData, _certificate);
            }

            return textData;
        }

        bool HasText {
            // True only when both bodies are present, not just plain text.
            get { return !string.IsNullOrEmpty(_text) && !string.IsNullOrEmpty(_html); }
        }

        MimeText CreateTextPart() {
            var factory = new MimeFactory();
            var text = factory.CreateMimeText();
            text.Text = _text;
            text.ContentType = ContentType.TextPlain;

            return text;
        }

        MimeText CreateHtmlPart() {
            var factory = new MimeFactory();
            var html = factory.CreateMimeText();
            html.Text = _html;
            html.ContentType = ContentType.TextHtml;
            return html;
        }

        /// <summary>
        /// Creates the mail from document.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        public ISimpleMailMessage CreateFromDocument(MimeDocument document) {
            if (document == null) {
                throw new ArgumentNullException("document");
            }

            // No headers are copied here; the message reflects only what the document contains.
            var ml = new MessageLoader(document);
            var mail = ml.Load();
            return mail;
        }

        /// <summary>
        /// Creates the mail message from EML.
        /// </summary>
        /// <param name="eml">The eml.</param>
        /// <returns></returns>
        public ISimpleMailMessage CreateFromEml(string eml) {
            if (eml == null) {
                throw new ArgumentNullException("eml");
            }

            var factory = new MimeDocumentFactory();
            var document = factory.CreateMimeDocument(eml);

            return CreateFromDocument(document);
        }
    }
}
