namespace Limilabs.Mail.MIME {
  using System;
  using Headers;
  using Headers.Constants;

  /// <summary>
  /// Class for Content-Type: multipart/digest as specified in
  /// RFC2045.
  /// </summary>
  [Serializable]
  public class MimeDigest : MimeMultipart {
    internal MimeDigest(HeaderCollection headers)
      : base(headers) { }

    /// <summary>
    /// Sets all content to "Message/Rfc822" as specified in RFC2045.
    /// </summary>
    internal override void ParseBody(MailString body) {
      base.ParseBody(body);
      foreach (MimeBase mime in Parts) {
        // Parts without a Content-Type are read as message/rfc822, the default for a digest.
        if (mime.ContentType == null) {
          mime.ContentType = ContentType.MessageRfc822;
        }
      }
    }

    /// <summary>
    /// Gets part from digest as IMail object.
    /// </summary>
    public IMail GetMail(int index) {
      MimeBase mime = Parts[index];
      // Parts of any other type return null. A message/rfc822 part is cast to MimeText and parsed
      // with a new builder's default S/MIME settings.
      if (mime.ContentType == ContentType.MessageRfc822) {
        MimeText text = (MimeText)Parts[index];
        MailBuilder factory = new MailBuilder();
        return factory.CreateFromEml(text.Text);
      } else {
        return null;
      }
    }
  }
}
