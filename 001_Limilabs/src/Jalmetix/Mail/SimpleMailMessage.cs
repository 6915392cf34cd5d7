/*
 * Converts a MailMessage into plain fields and back. Parsing walks the MIME tree, sorts each leaf
 * part into text body, HTML body, inline visuals or attachments, then assigns the header fields.
 * CreateMail reverses this: it nests text and HTML in an alternative part, wraps that with visuals
 * in a related part and then with attachments in a mixed part. It writes the headers onto a fresh
 * MailMessage. The Mail field holds whichever MailMessage was parsed or last built, and ToString
 * prints it.
 */
using System;
using System.Collections.Generic;

namespace Jalmetix.Mail
{
    /// <summary>
    /// This class is for easy mail parsing and creation
    /// </summary>
    [Serializable]
    public class SimpleMailMessage
    {
        /// <summary>
        /// Set by the constructors and replaced on every CreateMail call.
        /// </summary>
        public MailMessage Mail;

        public string Subject;
        public MailBoxList From;
        public MailBox Sender;
        public MailBoxList ReplyTo;
        public MailBoxList To;
        public MailBoxList Cc;
        public MailBoxList Bcc;
        public MailBoxList NotificationTo;
        public DateTime Date;
        public Importance Importance;
        public Priority Priority;
        public MimeData TextData;
        public MimeData HtmlData;
        /// <summary>
        /// Reading with no text part gives an empty string; writing creates the part if needed and
        /// always resets its content type to text/plain.
        /// </summary>
        public string TextDataString
        {
            get { return TextData == null ? String.Empty : TextData.Body; }
            set
            {
                if (TextData == null)
                    TextData = new MimeData();

                TextData.Body = value;
                TextData.ContentType = new ContentType(MimeType.Text, MimeSubtype.Plain);
            }
        }
        /// <summary>
        /// Same pattern as TextDataString, but the content type is forced to text/html.
        /// </summary>
        public string HtmlDataString
        {
            get { return HtmlData == null ? String.Empty : HtmlData.Body; }
            set
            {
                if (HtmlData == null)
                    HtmlData = new MimeData();

                HtmlData.Body = value;
                HtmlData .ContentType = new ContentType(MimeType.Text, MimeSubtype.Html);
            }
        }
        public MimeDataList Attachments = new MimeDataList();
        public MimeDataList Visuals = new MimeDataList(true);

        #region Parsing Mail
        /// <summary>
        /// Sorts one leaf part. Attachments go to Attachments. Inline or undisposed text/plain and
        /// text/html parts become TextData and HtmlData, so a later part of the same subtype
        /// overwrites an earlier one. A part with MimeType.None becomes the text body, and any
        /// other inline part goes to Visuals. Parts with disposition Other are dropped.
        /// </summary>
        private void DataParsingHelper(MimeData data)
        {
            switch (data.ContentDisposition.MimeDisposition)
            {
                case MimeDisposition.Attachment:
                    this.Attachments.Add((MimeData)data);
                    break;
                case MimeDisposition.Inline:
                case MimeDisposition.None:
                    if (data.ContentType.MimeType == MimeType.Text)
                        switch (data.ContentType.MimeSubtype)
                        {
                            case MimeSubtype.Plain:
                                this.TextData = (MimeData)data;
                                return;
                            case MimeSubtype.Html:
                                this.HtmlData = (MimeData)data;
                                return;
                        }
                    if (data.ContentType.MimeType == MimeType.None)
                        this.TextData = (MimeData)data;
                    else
                        Visuals.Add((MimeData)data);
                    break;
            }
        }

        /// <summary>
        /// Recurses through the MIME tree using exact type checks. Only an object whose runtime
        /// type is exactly MimeData is treated as a leaf. A related part visits its Root before its
        /// Parts. Other containers are matched only when their direct base type is MimeMultipart.
        /// Any other type is skipped silently.
        /// </summary>
        private void TestMimeBase(MimeBase mime)
        {
            Type type;
            type = mime.GetType();
            if (type == typeof(MimeData))
            {
                DataParsingHelper((MimeData)mime);
            }
            else if (type == typeof(MimeRelated))
            {
                MimeRelated related = (MimeRelated)mime;
                TestMimeBase(related.Root);
                foreach (MimeBase m in related.Parts)
                {
                    TestMimeBase(m);
                }
            }
            else if (type.BaseType == typeof(MimeMultipart))
            {
                MimeMultipart multi = (MimeMultipart)mime;
                foreach (MimeBase m in multi.Parts)
                {
                    TestMimeBase(m);
                }
            }
        }
        /// <summary>
        /// Needs Mail to be assigned first; it reads header values only and does not touch the body
        /// fields filled by TestMimeBase.
        /// </summary>
        private void InitializeFromMailMessage()
        {
            Subject = Mail.Subject;
            From = Mail.From;
            Sender = Mail.Sender;
            ReplyTo = Mail.ReplyTo;
            To = Mail.To;
            Cc = Mail.Cc;
            Bcc = Mail.Bcc;
            Date = Mail.Date;
            Importance = Mail.Importance;
            Priority = Mail.Priority;
            NotificationTo = Mail.NotificationTo;
        }
        #endregion

        #region Constructors and parsing
        /// <summary>
        /// Takes MailMessage and creates SimpleMailMessage out of it
        /// </summary>
        /// <param name="mail">MailMessage</param>
        public SimpleMailMessage(MailMessage mail)
        {
            // Rejects null with MailException rather than ArgumentNullException.
            if (mail == null)
                throw new MailException("'mail' can NOT be null");
            Mail = mail;

            // Body parts are sorted before the headers are assigned.
            TestMimeBase(Mail.Mime);

            InitializeFromMailMessage();
        }
        /// <summary>
        /// Parses given mail string and creates a SimpleMailMessage out of it
        /// </summary>
        /// <param name="mailString">Mail string though be parsed</param>
        public static SimpleMailMessage Parse(string mailString)
        {
            // Guards null here so the error is a MailException before MailMessage.Parse is
            // reached.
            if (mailString == null)
                throw new MailException("'mailString' can NOT be null");

            SimpleMailMessage mail = new SimpleMailMessage(MailMessage.Parse(mailString));

            return mail;
        }
        /// <summary>
        /// Parses given mail header string and creates a SimpleMailMessage out of it
        /// </summary>
        /// <param name="mailString">Mail header string though be parsed</param>
        public static SimpleMailMessage ParseHeader(string mailString)
        {
            if (mailString == null)
                throw new MailException("'mailString' can NOT be null");

            // Uses the same constructor path, so the body sorting runs on whatever MIME content
            // the header-only parse produced.
            SimpleMailMessage mail = new SimpleMailMessage(MailMessage.ParseHeader(mailString));

            return mail;
        }
        /// <summary>
        /// Default constructor
        /// </summary>
        public SimpleMailMessage()
        {
            // Subject and Sender stay null, while every address list starts empty.
            Mail = new MailMessage();
            From = new MailBoxList();
            ReplyTo = new MailBoxList();
            To = new MailBoxList();
            Cc = new MailBoxList();
            Bcc = new MailBoxList();
            NotificationTo = new MailBoxList();
            
            Priority = Priority.Normal;
            Importance = Importance.Normal;
            // Uses local time.
            Date = DateTime.Now;
        }
        #endregion

        #region Creating Mail
        /// <summary>
        /// Creates MailMessage out of SimpleMailMessage
        /// </summary>
        public MailMessage CreateMail()
        {
            // Discards any previously parsed or built message, so ToString afterwards shows the
            // newly built one.
            Mail = new MailMessage();
            MimeBase mime = null;
            // With both bodies present they become alternatives of each other. For example, text
            // plus HTML plus one attachment and no visuals builds mixed[alternative[text, html],
            // attachment].
            if (TextData != null && HtmlData != null)
            {
                MimeAlternative alt = new MimeAlternative();
                alt.Parts.Add(TextData);
                alt.Parts.Add(HtmlData);
                mime = alt;
            }
            else if (TextData != null)
                mime = TextData;
            else if (HtmlData != null)
                mime = HtmlData;
            // Visuals wrap the current body in a related part, with the body placed before the
            // visuals.
            if (Visuals.Count != 0)
            {
                MimeRelated related = new MimeRelated();
                if (mime != null)
                    related.Parts.Add(mime);
                related.Parts.AddRange(Visuals);
                mime = related;
            }
            // Attachments form the outermost layer; with no bodies and no visuals the mixed part
            // holds only attachments.
            if (Attachments.Count != 0)
            {
                MimeMixed mixed = new MimeMixed();
                if (mime != null)
                    mixed.Parts.Add(mime);
                mixed.Parts.AddRange(Attachments);
                mime = mixed;
            }
            // Is null when there are no bodies, visuals or attachments.
            Mail.Mime = mime;

            Mail.Subject = Subject;
            Mail.From = From;
            Mail.Sender = Sender;
            Mail.ReplyTo = ReplyTo;
            Mail.To = To;
            Mail.Cc = Cc;
            Mail.Bcc = Bcc;
            Mail.Date = Date;
            Mail.NotificationTo = NotificationTo;
            Mail.Priority = Priority;
            Mail.Importance = Importance;
            return Mail;
        }
        #endregion

        public override string ToString()
        {
            // After the default constructor this prints the empty MailMessage until CreateMail is
            // called.
            return Mail.ToString();
        }
    }
}
