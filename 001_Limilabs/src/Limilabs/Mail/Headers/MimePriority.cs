/*
 * Fixed Priority header values (urgent, normal, non-urgent), each wrapping its lowercase token
 * string.
 */
using System;

namespace Limilabs.Mail.Headers;

/// <summary>
///     MIME Priority is relatively new header field.
///     @see http://www.imc.org/ietf-mailext/mail-vcard/draft-ietf-mailext-mime-extensions-04.html
///     @see http://books.google.ie/books?id=-0od2t_MUIkC&pg=PA524&lpg=PA524&dq=Priority:+non-urgent&source=web&ots=JbwjBEXKkR&sig=yN0B-5IcTbWlX4pOgcu21D03cyA&hl=en&sa=X&oi=book_result&resnum=1&ct=result
/// </summary>
[Serializable]
public class MimePriority : BasicConstant
{
    /// <summary>
    /// The internal constructor means code outside the assembly can use only the three shared
    /// instances.
    /// </summary>
    internal MimePriority(string other) : base(other) {}

    public static MimePriority Urgent = new MimePriority("urgent");
    public static MimePriority Normal = new MimePriority("normal");
    public static MimePriority NonUrgent = new MimePriority("non-urgent");
}
