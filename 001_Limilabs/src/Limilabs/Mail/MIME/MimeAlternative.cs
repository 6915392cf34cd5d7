using System;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME;

/// <summary>
/// Describes an alternative part. Use Parts property to access set of alternative MimeBase objects.
/// </summary>
[Serializable]
public class MimeAlternative : MimeMultipart
{
    private string _alternativeKey = Guid.NewGuid().ToString();

    internal MimeAlternative(HeaderCollection headers)
        : base(headers)
    {
    }

    internal MimeAlternative()
    {
        ContentType = ContentType.MultipartAlternative;
    }

    /// <summary>
    /// Get simplest mime part. Typically a plain text message.
    /// </summary>
    public MimeBase? GetSimplestData()
    {
        return Parts.Count == 0 ? null : Parts[0];
    }

    /// <summary>
    /// Get the latest mime part.
    /// </summary>
    public MimeBase? GetBestData()
    {
        return Parts.Count == 0 ? null : Parts[Parts.Count - 1];
    }

    internal override void AddPart(MimeBase part)
    {
        part.AlternativeKey = _alternativeKey;
        base.AddPart(part);
    }
}
