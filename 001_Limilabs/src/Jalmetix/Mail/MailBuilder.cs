namespace Limilabs.Mail {
  using System;
  using System.Collections.Generic;
  using System.Security.Cryptography;
  using System.Security.Cryptography.X509Certificates;
  using Appointments;
  using DKIM;
  using Headers;
  using Headers.Constants;
  using MIME;

  /// <summary>
  /// Collects body content, parts, recipients and options. Create builds a new IMail from the
  /// current state on every call, so one builder can produce several messages.
  /// </summary>
  public class MailBuilder {
    private readonly List<X509Certificate2> _encryptionCerts = new List<X509Certificate2>();
    private readonly List<HeaderField> _customHeaders = new List<HeaderField>();
    private bool _mustCrypt;
    private bool _mustSign;
    private X509Certificate2 _signatureCert;
    private bool _dkimSign;
    private RSACryptoServiceProvider _rsaKey;
    private DKIMSignatureInfo _dkimInfo;
    private bool _requestReadReceipt;
    private string _html;

    /// <summary>
    /// Multiply MimeParts are intended to supply data in various formats. 
    /// Recipients can select the content they can render, other content will be ignored.
    /// </summary>
    public List<MimeBase> Alternatives { get; private set; }

    /// <summary>
    /// Plain text content of the e-mail.
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// Html content for e-mail - if there is html data then it is requested to
    /// have also text data as E-mail client can have disabled html rendering.
    /// </summary>
    public string Html {
      get {
        return _html;
      }
      set {
        _html = value;

        // A non-empty Html overwrites Text with a plain-text conversion, so set Text after Html to
        // keep your own text version. A null or empty Html leaves Text unchanged.
        if (!string.IsNullOrEmpty(_html)) {
          Text = new Tools.Html2TextConverter().GetPlainText(_html);
        }
      }
    }

    /// <summary>
    /// Should message ID, From, Sender and Date be automatically set if they are not set?
    /// </summary>
    public bool SetDefaults { get; set; }

    /// <summary>
    /// E-mail subject.
    /// </summary>
    public string Subject { get; set; }

    /// <summary>
    /// Message ID should be unique for every message.
    /// We will generate it automatically if it is not set.
    /// </summary>
    public string MessageID { get; set; }

    /// <summary>
    /// Used in message replies - contains references to earlier sent messages.
    /// </summary>
    public List<string> References { get; set; }

    /// <summary>
    /// Used to send information about which message does current message reply.
    /// </summary>
    public string InReplyTo { get; set; }

    /// <summary>
    /// Contains e-mail addresses of the sender.
    /// </summary>
    public IList<MailBox> From { get; private set; }

    /// <summary>
    /// Sender is set when other For address is set. It contains 
    /// the person or agent who created the message - it is used 
    /// to say who sends message on behalf of the other person.
    /// </summary>
    public MailBox Sender { get; set; }

    /// <summary>
    /// If recipient chooses to reply, all message in To and CC shall receive a mail.
    /// </summary>
    public IList<MailAddress> ReplyTo { get; private set; }

    /// <summary>
    /// Message is destined to.
    /// </summary>
    public IList<MailAddress> To { get; private set; }

    /// <summary>
    /// Message is destined to. Is displayed to all recipients and they all know
    /// that they received this message, not only add person is in To.
    /// </summary>
    public IList<MailAddress> Cc { get; private set; }

    /// <summary>
    /// People included in the Bcc field will get the message, 
    /// but the other recipients won't know that they received it.
    /// </summary>
    public IList<MailAddress> Bcc { get; private set; }

    /// <summary>
    /// List of other mail address that should receive notification for all
    /// other recipients in To, CC and BCC (at least that's my best assumption).
    /// </summary>
    public IList<MailBox> NotificationTo { get; private set; }

    /// <summary>
    /// Address where all this message shall be sent if it is bounced.
    /// This probably means, that this is mail delivery system "from".
    /// </summary>
    public IList<MailBox> ReturnReceiptTo { get; private set; }

    /// <summary>
    /// Should receiver send a notification that he has read the e-mail.
    /// Some mail clients use this to request notification about
    /// message read status, but do not respect this flag when responding - so
    /// this is quite weak way of requesting real read receipt.
    /// </summary>
    public IList<MailBox> XConfirmReadingTo { get; private set; }

    /// <summary>
    /// When was message sent. If not set, then we set it automatically.
    /// </summary>
    public DateTime? Date { get; set; }

    /// <summary>
    /// Sets importance - used e.g. in Outlook.
    /// </summary>
    public MimeImportance Importance { get; set; }

    /// <summary>
    /// Importance of the message - looks like old value of Importance.
    /// </summary>
    public MimePriority Priority { get; set; }

    /// <summary>
    /// Second value of Importance. Mostly in such priority are applications
    /// that read number values.
    /// Values higher that 3 should be treated as low priority,
    /// smaller tah 3 as high priority. 
    /// </summary>
    public int? XPriority { get; set; }

    /// <summary>
    /// How should client treat message - eg. Outlook setting Normal, Confidential can be set.
    /// </summary>
    public MimeSensitivity Sensitivity { get; set; }

    /// <summary>
    /// Envelope headers (Envelope-To, Rcpt-To, X-Rcpt-To, Envelope-From, X-Envelope-From), written
    /// when set, each in place of a custom header of the same name.
    /// </summary>
    public string EnvelopeTo { get; set; }

    public string RcptTo { get; set; }

    public string XRcptTo { get; set; }

    public string EnvelopeFrom { get; set; }

    public string XEnvelopeFrom { get; set; }

    /// <summary>
    /// To whom and how to encrypt and/or sign the message when using SMIME
    /// </summary>
    public SMIMEConfiguration SMIMEConfiguration { get; private set; }

    /// <summary>
    /// Contains data that can be sent as part of e-mail reply or as alternative view.
    /// If Text or Html is set, then this property should not be used: Text or Html will
    /// be added as an alternative representation automatically.
    /// </summary>
    public List<MimeBase> NonVisuals { get; private set; }

    /// <summary>
    /// Contains data that can be included within html - e. g. images.
    /// </summary>
    public List<MimeBase> Visuals { get; private set; }

    /// <summary>
    /// Every collection starts empty and SetDefaults starts true, so Create fills in Message-ID,
    /// Date and Sender unless this is switched off.
    /// </summary>
    public MailBuilder() {
      Alternatives = new List<MimeBase>();
      NonVisuals = new List<MimeBase>();
      Visuals = new List<MimeBase>();

      From = new List<MailBox>();
      ReplyTo = new List<MailAddress>();
      To = new List<MailAddress>();
      Cc = new List<MailAddress>();
      Bcc = new List<MailAddress>();

      NotificationTo = new List<MailBox>();
      ReturnReceiptTo = new List<MailBox>();
      XConfirmReadingTo = new List<MailBox>();

      References = new List<string>();

      SMIMEConfiguration = new SMIMEConfiguration();
      SetDefaults = true;
    }

    /// <summary>
    /// Adds custom header to message. Only headers that start with X- should be added.
    /// You should not add standard header here.
    /// </summary>
    public void AddCustomHeader(string header, string value) {
      // Both arguments must be non-null. Names are not checked or deduplicated, and headers are
      // added to the mail in call order.
      Check.Require(header, "\"header\" can't be null");
      Check.Require(value, "\"value\" can't be null");
      _customHeaders.Add(new HeaderField(header, value));
    }

    internal void AddCustomHeader(HeaderField header) {
      _customHeaders.Add(header);
    }

    /// <summary>
    /// When Html or Text is set, we specify additional alternative views.
    /// </summary>
    private bool HasAlternatives() {
      // Text and Html each count as one extra view. Example: with Html set (which also sets Text)
      // and no Alternatives the count is 2, giving multipart/alternative. With Text alone it is 1,
      // giving a single part.
      var alternativesCount = Alternatives.Count;
      if (HasHtml()) {
        alternativesCount++;
      }

      if (HasText()) {
        alternativesCount++;
      }

      return alternativesCount > 1;
    }

    /// <summary>
    /// Certificate that will be used for signing.
    /// </summary>
    public void SignWith(X509Certificate2 certificate) {
      // A second call replaces the certificate. Signing wraps the whole body tree in
      // CreateChainedMime, before any encryption.
      _signatureCert = certificate;
      _mustSign = true;
    }

    /// <summary>
    /// Certificate that will be used for encryption.
    /// </summary>
    public void EncryptWith(X509Certificate2 certificate) {
      // Certificates accumulate, one per call, and none can be removed. The body is encrypted for
      // all of them together.
      _encryptionCerts.Add(certificate);
      _mustCrypt = true;
    }

    /// <summary>
    /// Sign mail with DKIM.
    /// 
    /// http://www.dkim.org/
    /// http://tools.ietf.org/html/draft-ietf-dkim-base-14
    /// http://www.opendkim.org/
    /// </summary>
    /// <param name="rsa">Key for signing.</param>
    /// <param name="publicKeyDnsSelector">Selector (not to be confused with subdomain part) of E-mail body. You will probably create it for every newsletter.</param>
    /// <param name="publicKeyDnsDomain">E-mail address domain (e. g. cnn.com)</param>
    public void DKIMSign(RSACryptoServiceProvider rsa, string publicKeyDnsSelector, string publicKeyDnsDomain) {
      var info = new DKIMSignatureInfo();
      // The hash name comes from the key's own signature algorithm, so the key and the declared
      // algorithm cannot disagree.
      info.HashAlgorithmName = DKIMHashAlgorithm.GetName(rsa.SignatureAlgorithm);
      info.Selector = publicKeyDnsSelector;
      info.Domain = publicKeyDnsDomain;
      DKIMSign(rsa, info);
    }

    /// <summary>
    /// Sign mail with DKIM - http://www.dkim.org/
    /// </summary>
    public void DKIMSign(RSACryptoServiceProvider rsa, DKIMSignatureInfo signatureInfo) {
      // This only stores the key and info. The signature is applied at the end of Create, after
      // encryption.
      _rsaKey = rsa;
      _dkimSign = true;
      _dkimInfo = signatureInfo;
    }

    /// <summary>
    /// Sets high priority.
    /// </summary>
    public MailBuilder PriorityHigh() {
      // All three priority headers are set together so clients that read any one of them agree.
      XPriority = 1;
      Priority = MimePriority.Urgent;
      Importance = MimeImportance.High;
      return this;
    }

    /// <summary>
    /// Sets low priority.
    /// </summary>
    public MailBuilder PriorityLow() {
      XPriority = 5;
      Priority = MimePriority.NonUrgent;
      Importance = MimeImportance.Low;
      return this;
    }

    /// <summary>
    /// Request to send notification email to the available address when this 
    /// specific email is read by the receiver
    /// </summary>
    public MailBuilder RequestReadReceipt() {
      _requestReadReceipt = true;
      return this;
    }

    /// <summary>
    /// Set text data of the message.
    /// </summary>
    [Obsolete("Please use Text property instead.")]
    public void SetTextData(string text) {
      Text = text;
    }

    /// <summary>
    /// Set html data of message.
    /// </summary>
    [Obsolete("Please use Html property instead.")]
    public void SetHtmlData(string html) {
      Html = html;
    }

    private bool HasText() {
      return !string.IsNullOrEmpty(Text);
    }

    private bool HasHtml() {
      return !string.IsNullOrEmpty(Html);
    }
    
    /// <summary>
    /// Add attachment with filename and mime type detection.
    /// </summary>
    public void AddAttachment(MimeData attachment) {
      // Any disposition already set on the part is overwritten with attachment.
      attachment.ContentDisposition.Value = MimeDisposition.Attachment;
      NonVisuals.Add(attachment);
    }

    /// <summary>
    /// Add attachment from file.
    /// </summary>
    public MimeData AddAttachment(string fileName) {
      MimeFactory factory = new MimeFactory();
      MimeData data = factory.CreateMimeData();
      // If reading the file throws, nothing has been added to NonVisuals yet.
      data.LoadFromFile(fileName);
      AddAttachment(data);
      return data;
    }


    /// <summary>
    /// Add attachment from byte array (use constructor with fileName if you
    /// want to detect MIME type).
    /// </summary>
    public MimeData AddAttachment(byte[] data) {
      MimeFactory factory = new MimeFactory();
      MimeData mimeData = factory.CreateMimeData();
      // No file name is given, so ChooseContentType is not called and ContentType stays as the
      // factory created it.
      mimeData.Data = data;
      AddAttachment(mimeData);
      return mimeData;
    }

    /// <summary>
    /// Add visual (displayed inline) attachment.
    /// </summary>
    public void AddVisual(MimeData visual) {
      // Any disposition already set on the part is overwritten with inline.
      visual.ContentDisposition.Value = MimeDisposition.Inline;
      Visuals.Add(visual);
    }

    /// <summary>
    /// Add visual (displayed inline) attachment from file.
    /// </summary>
    public MimeData AddVisual(string fileName) {
      MimeFactory factory = new MimeFactory();
      MimeData data = factory.CreateMimeData();
      data.LoadFromFile(fileName);
      AddVisual(data);
      return data;
    }

    /// <summary>
    /// Add visual (displayed inline) attachment from byte array (use constructor with fileName if you
    /// want to detect MIME type).
    /// </summary>
    public MimeData AddVisual(byte[] data) {
      MimeFactory factory = new MimeFactory();
      MimeData mimeData = factory.CreateMimeData();
      mimeData.Data = data;
      AddVisual(mimeData);
      return mimeData;
    }

    /// <summary>
    /// Add alternative representation of mail body.
    /// </summary>
    public void AddAlternative(MimeBase alternativeView) {
      Alternatives.Add(alternativeView);
    }

    /// <summary>
    /// Add alternative representation of mail body as appointment.
    /// </summary>
    public MimeCalendar AddAppointment(Appointment appointment) {
      MimeFactory factory = new MimeFactory();
      MimeCalendar calendar = factory.CreateMimeCalendar(appointment);
      AddAlternative(calendar);
      return calendar;
    }

    /// <summary>
    /// Remove attachment from lists. You can manually remove it from 
    /// NonVisuals, Visuals or Alternatives.
    /// </summary>
    [Obsolete("Please use Visuals, NonVisuals and Alternative collections instead.")]
    public void Remove(MimeBase mime) {
      // Parts not present in a list are ignored, because List.Remove just returns false.
      Visuals.Remove(mime);
      NonVisuals.Remove(mime);
      Alternatives.Remove(mime);
    }

    /// <summary>
    /// Clear all attachments from mail.
    /// </summary>
    [Obsolete("Please use Visuals, NonVisuals and Alternative collections instead.")]
    public void ClearAttachments() {
      Visuals.Clear();
      NonVisuals.Clear();
      Alternatives.Clear();
    }

    /// <summary>
    /// Creates mail object containing all glues all data.
    /// </summary>
    public IMail Create() {
      // The steps run in this order: build the body tree (signed inside it), create the mail, then
      // copy headers. Encryption wraps the whole root in a new document that has none of those
      // headers, so they are copied again. DKIM comes last so it covers the final headers and
      // body. Without a MessageID, every call gets a fresh generated one.
      MimeDocument doc;
      IMail mail;

      MimeDocumentFactory documentFactory = new MimeDocumentFactory();
      documentFactory.SetDefaults = SetDefaults;
      doc = documentFactory.CreateMimeDocument(CreateChainedMime());  
      mail = new MailFactory { SetDefaults = false }.CreateMail(doc);

      SetUpProperties(mail);
      SetRequestReadReceipt(mail);

      // smime operations.
      if (_mustCrypt) { 
        // document is changed! so we switch it :)
        mail = ProduceFromChainedMime(mail.Document.Root); 

        // we set properties again because we've just lost all.
        SetUpProperties(mail);
        SetRequestReadReceipt(mail);
      }

      // DKIM runs after encryption, so it signs the content that is actually sent.
      DKIMSign(mail);
      return mail;
    }

    /// <summary>
    /// The whole previous root is encrypted, including any signed part, which makes this
    /// sign-then-encrypt. The new document carries none of the old headers.
    /// </summary>
    private IMail ProduceFromChainedMime(MimeBase root) {
      MimeFactory factory = new MimeFactory();
      MimeEnvelope encrypted = factory.Encode(root, _encryptionCerts);

      MimeDocument document;

      MimeDocumentFactory documentFactory = new MimeDocumentFactory();
      documentFactory.SetDefaults = SetDefaults;
      document = documentFactory.CreateMimeDocument(encrypted);  
      return new MailFactory { SetDefaults = false }.CreateMail(document);
    }

    private void SetRequestReadReceipt(IMail mail) {
      if (_requestReadReceipt) {
        mail.RequestReadReceipt();
      }
    }

    private void DKIMSign(IMail mail) {
      if (_dkimSign) {
        mail.DKIMSign(_rsaKey, _dkimInfo);
      }
    }

    /// <summary>
    /// Values are appended to the mail's collections. Each call receives a freshly created mail, so
    /// nothing is doubled.
    /// </summary>
    private void SetUpProperties(IMail mail) {
      mail.Subject = Subject;
      SetUpSender(mail);
      SetUpFrom(mail);
      Util.ForEach(mail.To, To);
      Util.ForEach(mail.Cc, Cc);
      Util.ForEach(mail.Bcc, Bcc);
      Util.ForEach(mail.NotificationTo, NotificationTo);
      Util.ForEach(mail.XConfirmReadingTo, XConfirmReadingTo);
      Util.ForEach(mail.ReturnReceiptTo, ReturnReceiptTo);
      Util.ForEach(mail.ReplyTo, ReplyTo);
      mail.Importance = Importance;
      mail.Priority = Priority;
      mail.XPriority = XPriority;
      mail.Sensitivity = Sensitivity;
      mail.InReplyTo = InReplyTo;
      SetDate(mail);
      SetMessageId(mail);
      // References are appended in list order.
      References.ForEach(mail.References.Add);
      AddCustomHeaders(mail);
      SetEnvelopeHeader(mail, "Envelope-To", EnvelopeTo);
      SetEnvelopeHeader(mail, "Rcpt-To", RcptTo);
      SetEnvelopeHeader(mail, "X-Rcpt-To", XRcptTo);
      SetEnvelopeHeader(mail, "Envelope-From", EnvelopeFrom);
      SetEnvelopeHeader(mail, "X-Envelope-From", XEnvelopeFrom);
    }

    private static void SetEnvelopeHeader(IMail mail, string name, string value) {
      if (value != null) {
        mail.Headers.Insert(mail.Headers.Remove(name), new HeaderField(name, value));
      }
    }

    private void SetUpFrom(IMail mail) {
      // With no From, Sender becomes the only From address. With neither set, From stays empty.
      if (From.Count == 0) {
        if (Sender != null) {
          mail.From.Add(Sender);
        }
      } else {
        foreach (MailBox address in From) {
          mail.From.Add(address);
        }
      }
    }

    private void SetUpSender(IMail mail) {
      // A message with more than one From address needs a Sender, so the first From is used, but
      // only under SetDefaults. A single From never produces a Sender.
      if (Sender == null && From.Count > 1 && SetDefaults) {
        mail.Sender = From[0];
      } else {
        mail.Sender = Sender;
      }
    }

    private void AddCustomHeaders(IMail mail) {
      foreach (HeaderField customHeader in _customHeaders) {
        mail.Headers.Add(customHeader);
      }
    }

    private void SetDate(IMail mail) {
      // DateTime.Now is local time. With SetDefaults off and no Date, mail.Date stays null.
      if (!Date.HasValue && SetDefaults) {
        mail.Date = DateTime.Now;
      } else {
        mail.Date = Date;
      }
    }

    private void SetMessageId(IMail mail) {
      // Only null triggers generation; an empty string is kept as it is.
      if (MessageID == null && SetDefaults) {
        mail.MessageID = GenerateMessageId();
      } else {
        mail.MessageID = MessageID;
      }
    }

    private static string GenerateMessageId() {
      // The GUID makes each ID unique. The part after @ is constant.
      return string.Format("{0}@mailbuilder.codeplex.com", Guid.NewGuid());
    }

    /// <summary>
    /// Nesting from inside out: main body, then multipart/related with the inline Visuals, then
    /// multipart/mixed with attachments, then the signature. Example: Html, one image and one file
    /// give mixed(related(alternative(text, html), image), file). Related sits inside mixed so
    /// inline parts stay bound to the body they are shown in.
    /// </summary>
    private MimeBase CreateChainedMime() {
      MimeFactory factory = new MimeFactory();
      MimeBase result = CreateMainMime(factory);

      if (Visuals.Count > 0) {
        MimeMultipart multipart = factory.CreateMimeRelated(result);
        multipart.Parts.AddRange(Visuals);
        result = multipart;
      }

      if (NonVisuals.Count > 0) {
        MimeMultipart multipart = factory.CreateMimeMixed(result);
        multipart.Parts.AddRange(NonVisuals);
        result = multipart;
      }

      if (_mustSign) {
        result = factory.CreateMimeSigned(result, _signatureCert);
      }

      return result;
    }

    private MimeBase CreateMainMime(MimeFactory factory) {
      MimeBase result;
      // Branch order: several views give multipart/alternative. Otherwise it is Html alone, then a
      // single Alternative used directly, and finally plain text, which may be empty.
      if (HasAlternatives()) {
        result = CreateMimeAlternatives();
      } else if (HasHtml()) {
        result = CreateHtmlMime();
      } else if (OneAlternativeMessage()) {
        result = Alternatives[0];
      } else {
        result = CreatePlainTextMime();
      }
      return result;
    }

    private bool OneAlternativeMessage() {
      return Alternatives.Count == 1;
    }

    private MimeAlternative CreateMimeAlternatives() {
      MimeAlternative mimeAlternative = new MimeFactory().CreateMimeAlternative();
      // Plain text goes first, then HTML, then the extra alternatives. Readers prefer the last
      // part (see MimeAlternative.GetBestData).
      if (HasText()) {
        mimeAlternative.Parts.Add(CreatePlainTextMime());
      }

      if (HasHtml()) {
        mimeAlternative.Parts.Add(CreateHtmlMime());
      }

      mimeAlternative.Parts.AddRange(Alternatives);
      return mimeAlternative;
    }

    private MimeText CreatePlainTextMime() {
      MimeText data = new MimeFactory().CreateMimeText();
      // A null Text renders as an empty body, so a message with no content still has a text/plain
      // part.
      data.Text = Text ?? string.Empty;
      data.ContentType = ContentType.TextPlain;
      return data;
    }

    private MimeText CreateHtmlMime() {
      MimeText result = new MimeFactory().CreateMimeText();
      result.Text = Html;
      result.ContentType = ContentType.TextHtml;
      return result;
    }

    public IMail CreateFromDocument(MimeDocument document) {
      Check.Require(document, "document can't be null");
      return new MailFactory { SetDefaults = false }.CreateMail(document);
    }

    public IMail CreateFromEml(string eml) {
      Check.Require(eml, "eml can't be null");

      MimeDocumentFactory documentFactory = new MimeDocumentFactory();
      // The parser uses this builder's SMIMEConfiguration, so configure it before loading signed
      // or encrypted messages.
      documentFactory.setSMIMEConfiguration(SMIMEConfiguration);

      MimeDocument mimeDocument = documentFactory.CreateMimeDocument(eml);
      return CreateFromDocument(mimeDocument);
    }

    /// <summary>
    /// Parses the message from its bytes, read as UTF-8 (as CreateFromEmlFile reads a file).
    /// </summary>
    public IMail CreateFromEml(byte[] eml) {
      Check.Require(eml, "eml can't be null");
      return CreateFromEml(Encodings.Utf8WithoutBom().GetString(eml));
    }

    public IMail CreateFromEmlFile(string path) {
      // A byte order mark in the file still takes precedence over the given encoding.
      string eml = System.IO.File.ReadAllText(path, Encodings.Utf8WithoutBom());
      return CreateFromEml(eml);
    }
  }
}
