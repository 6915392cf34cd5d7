/*
 * Content-Transfer-Encoding values, plus an estimate of how much each encoding grows content.
 */
using System;
using System.Text;

namespace Limilabs.Mail.Headers;

/// <summary>
///     @see RFC2049 Content-Transfer-Encoding
///     Optimistic (minimized overhead) multiplier
///     concerning 8bit trasferred in 7bit SMTP  (or whatever)
/// </summary>
[Serializable]
public class MimeEncoding : BasicConstant
{
    internal MimeEncoding(string other) : base(other) {}

    public static MimeEncoding Bit7 = new MimeEncoding("7bit");
    public static MimeEncoding Bit8 = new MimeEncoding("8bit");
    internal static MimeEncoding None = new MimeEncoding("none");
    public static MimeEncoding Binary = new MimeEncoding("binary");
    public static MimeEncoding QuotedPrintable = new MimeEncoding("quoted-printable");
    public static MimeEncoding Base64 = new MimeEncoding("base64");
    public static MimeEncoding XUUE = new MimeEncoding("x-uuencode");
    public static MimeEncoding UUE = new MimeEncoding("uuencode");

    /// <summary>
    /// Base64, x-uuencode and uuencode give 1.3684235, so 1000 bytes are estimated at about 1368.
    /// The other listed encodings give 1, and any value not matched, None included, also falls back
    /// to 1.
    /// </summary>
    internal static float Overhead(MimeEncoding encoding)
    {
        if (encoding == Bit7 || encoding == Bit8 || encoding == Binary || encoding == QuotedPrintable)
            return 1f;
        if (encoding == Base64 || encoding == XUUE || encoding == UUE)
            return 1.3684235f;
        return 1f;
    }
}
