namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// Smtp server response status.
    /// </summary>
    public enum SmtpResponseStatus
    {
        /// <summary>
        /// Smtp server responded OK.
        /// </summary>
        Positive,
        /// <summary>
        /// Smtp server expects client to send more data.
        /// </summary>
        SendMoreData,
        /// <summary>
        /// Some kind of error occured or received response was unexpected.
        /// </summary>
        Error
    }
}
