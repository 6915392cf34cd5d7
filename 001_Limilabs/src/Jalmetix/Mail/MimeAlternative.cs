namespace Limilabs.Mail.MIME {
  using System;
  using Headers;

  /// <summary>
  /// Body of mail message.
  /// </summary>
  [Serializable]
  public class MimeAlternative : MimeMultipart {
    /// <summary>
    /// Creates alternative part over specified headers.
    /// </summary>
    internal MimeAlternative(HeaderCollection headers)
      : base(headers) { }

    /// <summary>
    /// Gets the part of the message that can be displayed in the simplest case.
    /// </summary>
    /// <returns>When parts are empty - null, otherwise the first part.</returns>
    public MimeBase GetSimplestData() {
      if (Parts.Count == 0) {
        return null;
      }

      return Parts[0];
    }

    /// <summary>
    /// Gets the representation of the message per controlling body that can be generally displayable 
    /// by some of the various matching media types. It is assumed that all displayable parts of the multipart/alternative contain parallel material.
    /// </summary>
    /// <returns>When parts are empty, returns null, otherwise the last part.</returns>
    public MimeBase GetBestData() {
      // Parts run from simplest to richest, so the last is the preferred view and the first the
      // simplest. An empty list gives null.
      if (Parts.Count == 0) {
        return null;
      }

      return Parts[Parts.Count - 1];
    }
  }
}
