/*
 * Maps a header encoding, given as the letter of an encoded word or as a HeaderEncoding value, to
 * a new Base64HeaderEncoder or QuotedPrintableHeaderEncoder; any other value throws MailException
 * carrying that value.
 */
using System;
using Limilabs.Mail;
using Limilabs.Mail.Headers;

[___0__(112)]
class HeaderEncoderFactory
{
    public ___0__0_0_ Create(char encoding)
    {
        // Lowercasing first makes 'B' and 'b', and 'Q' and 'q', equivalent.
        switch (Char.ToLowerInvariant(encoding))
        {
            case 'b':
                return new Base64HeaderEncoder();
            case 'q':
                return new QuotedPrintableHeaderEncoder();
            default:
                throw new MailException(____00._0("Unkown mail header encoding: (method: '{0}'), (message: '{1}')."), encoding);
        }
    }

    public ___0__0_0_ Create(HeaderEncoding encoding)
    {
        switch (encoding)
        {
            case HeaderEncoding.Base64:
                return new Base64HeaderEncoder();
            case HeaderEncoding.QuotedPrintable:
                return new QuotedPrintableHeaderEncoder();
            default:
                throw new MailException(____00._0("Unkown mail header encoding: (method: '{0}'), (message: '{1}')."), encoding);
        }
    }
}
