namespace Limilabs.Mail.MIME {
  using System;
  using System.IO;
  using System.Text;
  using Headers;
  using Headers.Constants;

  /// <summary>
  /// Class for storing files' contents.
  /// </summary>
  [Serializable]
  public class MimeData : MimeBase {
    private readonly ContentTransferEncodingHeader _contentTransferEncoding;
    /// <summary>
    /// Starts with an empty buffer, so Data returns an empty array rather than null before it is
    /// set.
    /// </summary>
    private EncodedBuffer _encodedBuffer = new EncodedBuffer(new byte[] { });

    /// <summary>
    /// The default constructor creates an Content-Transfer-Encoding header field 
    /// and puts it to headers.
    /// </summary>
    internal MimeData(HeaderCollection headers)
      : base(headers) {
      _contentTransferEncoding = new ContentTransferEncodingHeader();
      Headers.Set(_contentTransferEncoding);
    }
    
    /// <summary>
    /// Gets or sets the data contained in the attachment. When set, data is encoded to Content-Transfer-Encoding.
    /// </summary>
    public byte[] Data {
      get {
        return _encodedBuffer.GetRaw();
      }
      set {
        // Null is rejected. The buffer picks an encoding for the content, and the header is
        // updated to match.
        Check.Require(value, "value can't be null");
        _encodedBuffer = new EncodedBuffer(value);
        _contentTransferEncoding.Value = _encodedBuffer.GetEncoding();
      }
    }

    /// <summary>
    /// File name stored in the attachment encoded in ASCII. If there are non-ASCII characters,
    /// the characters are iso-8859-1 characters encoded in UTF-8.
    /// </summary>
    public string FileName {
      get {
        return ContentDisposition.FileName ?? ContentTypeHeader.Name;
      }
      set {
        // The name goes into both Content-Disposition and the Content-Type name parameter, because
        // readers may look at either. The getter prefers the disposition.
        ContentDisposition.FileName = value;
        ContentTypeHeader.Name = value;
      }
    }

    /// <summary>
    /// Sets the file name and, when asked, the content type that goes with it.
    /// </summary>
    internal void SetFileName(string fileName, bool guessContentType) {
      FileName = fileName;
      if (guessContentType) {
        ChooseContentType(fileName);
      }
    }

    /// <summary>
    /// Returns the safe filename (with replaced unsafe characters).
    /// </summary>
    public string SafeFileName {
      get {
        return new SafeFileName(FileName).GetName();
      }
    }

    /// <summary>
    /// 7bit coding gets converted to ASCII character set. 
    /// 8 bit coding gets to HTTP. All binary types such as program files, archives, zips and documents 
    /// shall be coded in base64 (you can transfer any binary (arbitrary octet-stream) 
    /// in MIME. When default 7bit coding gets converted to QuotedPrintable character set, 
    /// some data can be lost. Therefore files with this coding should be assigned the type 8bit HTTP or Base64 at all cost.
    /// </summary>
    public MimeEncoding ContentTransferEncoding {
      get {
        return _contentTransferEncoding.Value;
      }
      set {
        _contentTransferEncoding.Value = value;
        // Existing raw bytes are re-encoded in the new encoding. For null, the buffer uses 7bit
        // while the header value is set to null.
        _encodedBuffer = new EncodedBuffer(_encodedBuffer.GetRaw(), value ?? MimeEncoding.Bit7);
      }
    }

    /// <summary>
    /// Whether the part was made from a file found uuencoded in a text body (X-Uue2Mime header).
    /// </summary>
    internal bool XUue2Mime {
      get {
        return Headers.Contains("X-Uue2Mime");
      }
      set {
        Headers.Remove("X-Uue2Mime");
        if (value) {
          Headers.Add("X-Uue2Mime", "true");
        }
      }
    }

    /// <summary>
    /// Whether the part was made from a TNEF (winmail.dat) part (X-Tnef2Mime header).
    /// </summary>
    internal bool XTnef2Mime {
      get {
        return Headers.Contains("X-Tnef2Mime");
      }
      set {
        Headers.Remove("X-Tnef2Mime");
        if (value) {
          Headers.Add("X-Tnef2Mime", "true");
        }
      }
    }

    /// <summary>
    /// Returns whether the attachment has a filename.
    /// </summary>
    internal bool HasFilename() {
      return !string.IsNullOrEmpty(FileName);
    }

    /// <summary>
    /// Renders body in specified encoding.
    /// </summary>
    internal override void RenderBody(StringBuilder writer) {
      writer.Append(_encodedBuffer.GetEncodedBytes());
    }

    /// <summary>
    /// Chop body to specify lines and store it in encoded buffer. When it comes 
    /// to encoding we assume that if there is no encoding specified, the data was
    /// already encoded and shall be automatically converted to 
    /// MimeEncoding.Bit7.
    /// </summary>
    internal override void ParseBody(MailString body) {
      if (ContentTransferEncoding == null) {
        // A part parsed without Content-Transfer-Encoding is treated as 7bit.
        _encodedBuffer = EncodedBuffer.Create(body, MimeEncoding.Bit7);
      } else {
        _encodedBuffer = EncodedBuffer.Create(body, ContentTransferEncoding);
      }
    }

    /// <summary>
    /// Load data from file to mime stream.
    /// </summary>
    public void LoadFromFile(string fileName) {
      Data = File.ReadAllBytes(fileName);
      string name = Path.GetFileName(fileName);
      // Only the last path segment is stored as the file name, never the directory.
      FileName = name;
      // Virtual so subclasses choose the type: the base gives application/octet-stream and
      // MimeCalendar gives text/calendar.
      ChooseContentType(name);
    }

    /// <summary>
    /// Save data from mime to disk (doesn't check for any errors!).
    /// </summary>
    public virtual void Save(string fileName) {
      using (FileStream stream = File.Create(fileName)) {
        Save(stream);
      }
    }

    /// <summary>
    /// Save data from mime to specified stream (doesn't check for any errors!).
    /// </summary>
    public virtual void Save(Stream stream) {
      Check.Require(stream, "stream can't be null");
      // Writes the same raw bytes that Data returns, not the transfer-encoded text.
      stream.Write(_encodedBuffer.GetRaw(), 0, _encodedBuffer.GetRaw().Length);
    }

    /// <summary>
    /// Gets memory stream over data.
    /// </summary>
    public MemoryStream GetMemoryStream() {
      // The stream has a fixed length over the raw bytes and cannot grow.
      return new MemoryStream(_encodedBuffer.GetRaw(), 0, _encodedBuffer.GetRaw().Length);
    }

    /// <summary>
    /// Choose "traditional" uncategorized "binary" data for binary content
    /// </summary>
    /// <param name="fileName">Not used in the default implementation</param>
    protected virtual void ChooseContentType(string fileName) {
      ContentType = ContentType.ApplicationOctetStream;
    }
  }
}
