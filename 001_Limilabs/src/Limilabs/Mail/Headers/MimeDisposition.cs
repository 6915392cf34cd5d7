using System;

namespace Limilabs.Mail.Headers;

/// <summary>
///     Content-Disposition actually have wider range of values: extension-token.
///     We only use inline and attachment.
///     @see RFC2183
/// </summary>
[Serializable]
public class MimeDisposition : BasicConstant
{
    internal MimeDisposition(string other) : base(other) {}

    public static MimeDisposition Inline = new MimeDisposition("inline");
    public static MimeDisposition Attachment = new MimeDisposition("attachment");
}
