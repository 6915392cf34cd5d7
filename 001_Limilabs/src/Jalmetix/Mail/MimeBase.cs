namespace Limilabs.Mail.MIME {
  using System;
  using System.Text;
  using Headers;
  using Headers.Constants;

  /// <summary>
  /// The parent of MIME part as declared in RFC2045.
  /// </summary>
  [Serializable]
  public abstract class MimeBase {
    private ContentTypeHeader _contentType;
    private ContentDispositionHeader _contentDisposition;
    private ContentIdCollection _contentId;
    private StringHeaderCollection _contentLocation;
    private readonly HeaderCollection _headers;
    private byte[] _preParsedData;

    /// <summary>
    /// Creates Content-Type, Content-ID, Content-Disposition and Content-Location
    /// headers and inserts them into Headers.
    /// </summary>
    internal MimeBase(HeaderCollection headers) {
      // Init puts four header objects into the given collection. The properties read and write
      // through those objects, so they stay in step with Headers.
      _headers = headers;
      Init();
    }

    /// <summary>
    /// A media type is specified in the Content-Type header field. Media types are defined as tags.
    /// The root content type is "Multipart", and includes subtypes "Alternative" (which is the default value), 
    /// "mixed", "parallel", as described in RFC1521 7.2. Common Content-Type values are "Image/Gif", "Image/Jpeg", "Text/Richtext".
    /// When the media type is multipart, a boundary field is defined delimiting contents in Content-Type header. 
    /// It is an error to send non-text data without defining the Content-Type. The sender must be prepared to label data and to timestamp it appropriately.
    /// </summary>
    public ContentType ContentType {
      get {
        return _contentType.Value;
      }
      set {
        _contentType.Value = value;
      }
    }

    /// <summary>
    /// Gets access to ContentTypeHeader.
    /// </summary>
    public IContentTypeHeader ContentTypeHeader {
      get {
        return _contentType;
      }
    }

    /// <summary>
    /// For resources such as web pages and images, the content-type serves as a tag that identifies the resource type as a MIME type. 
    /// If the farther-end computer does not know the handler for this MIME type, then the user will normally be asked to supply it. 
    /// For some applications the Content-Location field specifying the file name and path is used to determine application.
    /// </summary>
    public string ContentLocation {
      get {
        return _contentLocation.GetValue();
      }
      set {
        _contentLocation.SetValue(value);
      }
    }

    /// <summary>
    /// An identifier for a body that allows the body to be referred to. For example, when a large body occurs on multiple occasions, it is useful to only send it once and refer to it that one time if possible. 
    /// The body's identifier may also be used as a mail message identifier as are MIDs.
    /// The value of the Content-ID field body is bracketed by "&lt;" and "&gt;" characters, as are Message-IDs. Message-ID is discussed in RFC822 and extended in [RFC1123, sec. 5.2.8]. 
    /// The use of an identifier that is meaningful and constant across resends of a mail message is recommended. An identifier that is some function of the contents of the body may be valuable to allow caches to be more effective.
    /// This extension to RFC822 may be used in addition to sending Message-IDs in the message header.
    /// Values must be unique, therefor newsgroups, gatewayID, date and time, sequence number, or other unique identifiers are recommended.  
    /// Refer to the current Content-ID RFC for more specific usage and formatting rules.
    /// </summary>
    public string ContentId {
      get {
        return _contentId.GetValue();
      }
      set {
        _contentId.SetValue(value);
      }
    }

    /// <summary>
    /// Gets access to ContentDispositionHeader.
    /// </summary>
    public IContentDisposition ContentDisposition {
      get {
        return _contentDisposition;
      }
    }

    /// <summary>
    /// Data can be pre-parsed by MimeDocument.
    /// </summary>
    internal byte[] GetPreParsedData() {
      // Returns null until SetPreParsedData is called.
      return _preParsedData;
    }

    /// <summary>
    /// Set this value when you are using pre-parsed document.
    /// </summary>
    internal void SetPreParsedData(byte[] value) {
      _preParsedData = value;
    }

    /// <summary>
    /// DKIM body hash of this part, set when it is signed or parsed with a DKIM-Signature.
    /// </summary>
    internal byte[] BodyHash { get; set; }

    /// <summary>
    /// Shared by the parts of one multipart/alternative: marks them as views of the same body.
    /// </summary>
    internal string AlternativeKey { get; set; }

    /// <summary>
    /// Gets header collection of MIME body part.
    /// </summary>
    public HeaderCollection Headers {
      get {
        return _headers;
      }
    }

    /// <summary>
    /// This runs inside the base constructor, before any derived constructor body. Derived classes
    /// such as MimeData add their own headers afterwards.
    /// </summary>
    private void Init() {
      _contentType = new ContentTypeHeader();
      _contentId = new ContentIdCollection(HeaderKeys.ContentID);
      _contentDisposition = new ContentDispositionHeader();
      _contentLocation = new StringHeaderCollection(HeaderKeys.ContentLocation);
      _headers.Set(_contentType);
      _headers.Set(_contentId);
      _headers.Set(_contentDisposition);
      _headers.Set(_contentLocation);
    }

    
    /// <summary>
    /// Render body to text builder to string later on.
    /// </summary>
    internal abstract void RenderBody(StringBuilder writer);
    
    /// <summary>
    /// Parse body from the parser.
    /// </summary>
    internal abstract void ParseBody(MailString body);
    
    /// <summary>
    /// Render headers and body to text builder to string later on.
    /// </summary>
    public void Render(StringBuilder writer) {
      writer.Append(Headers.Render());
      // The empty CRLF line separates headers from the body; without it the body would be read as
      // headers.
      writer.Append(Util.Crlf);
      RenderBody(writer);
    }

    /// <summary>
    /// String representation of content (content type header value).
    /// </summary>
    public override string ToString() {
      return ContentType.ToString();
    }

    /// <summary>
    /// Full part, headers and body, as one string.
    /// </summary>
    internal string RenderFinal() {
      StringBuilder result = new StringBuilder();
      Render(result);
      return result.ToString();
    }

    /// <summary>
    /// Body only, without headers.
    /// </summary>
    internal string RenderMimeBody() {
      StringBuilder result = new StringBuilder();
      RenderBody(result);
      return result.ToString();
    }
  }
}
