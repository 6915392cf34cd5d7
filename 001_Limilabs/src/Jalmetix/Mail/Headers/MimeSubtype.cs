namespace Limilabs.Mail.Headers
{
    public enum MimeSubtype
    {
        // text/
        Plain,
        Html,

        // multipart/
        Related,
        Mixed,
        Alternative,
        Digest,
        Report,
        Signed,

        // message/
        Rfc822,
        DeliveryStatus,

        // image/
        Jpeg,
        Gif,

        // application/
        XZipCompressed,

        // other
        Other,
        /// <summary>
        /// Matches MimeType.None when a part has no content type.
        /// </summary>
        None,  		// Used if the data type is not known. For example, if the data has no content type field.
    }
}
