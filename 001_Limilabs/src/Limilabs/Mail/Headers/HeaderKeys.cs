/*
 * Header names as they are written, and the parameter names of Content-Type and
 * Content-Disposition. Unlike HeaderFieldNames.InvariantCase, these keep mixed case, so they must
 * be normalized before they are compared with a HeaderField.Key.
 */
namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// Header names and the parameter names of Content-Type and Content-Disposition (RFC 2045,
    /// RFC 2183; the "*" forms are RFC 2231 extended parameters).
    /// </summary>
    internal static class HeaderKeys
    {
        public const string ContentType = "Content-Type";
        public const string ContentDisposition = "Content-Disposition";
        public const string ContentTransferEncoding = "Content-Transfer-Encoding";
        public const string ContentID = "Content-ID";
        public const string ContentLocation = "Content-Location";
        public const string ReportingMTA = "Reporting-MTA";
        public const string ReceivedFromMTA = "Received-From-MTA";
        public const string ArrivalDate = "Arrival-Date";
        public const string Date = "Date";
        public const string Charset = "charset";
        public const string Name = "name";
        /// <summary>
        /// Equals Name + ExtendedSuffix.
        /// </summary>
        public const string NameExtended = "name*";
        public const string FileName = "filename";
        public const string FileNameExtended = "filename*";
        /// <summary>
        /// Appending the suffix gives the extended parameter form: "filename" + "*" is "filename*".
        /// </summary>
        public const string ExtendedSuffix = "*";
    }
}
