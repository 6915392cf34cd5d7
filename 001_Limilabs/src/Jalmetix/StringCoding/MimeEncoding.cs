/*
 * Lists the transfer encodings the coding helpers choose between and produce.
 */
namespace Jalmetix.StringCoding
{
    public enum MimeEncoding
    {
        Bit7, Bit8, QuotedPrintable, Base64
    }
}
