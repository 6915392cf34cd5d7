namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Imap server response status.
    /// </summary>
    public enum ImapResponseStatus
    {
        /// <summary>
        /// Negative response.
        /// </summary>
        Negative,

        /// <summary>
        /// OK response.
        /// </summary>
        Positive,

        /// <summary>
        /// Error response.
        /// </summary>
        Error,

        /// <summary>
        /// Server expects client to send more data.
        /// </summary>
        SendMoreData,

        /// <summary>
        /// Server is closing the connection.
        /// </summary>
        Bye,

        /// <summary>
        /// Connection is already authenticated.
        /// </summary>
        PreAuth
    }
}
