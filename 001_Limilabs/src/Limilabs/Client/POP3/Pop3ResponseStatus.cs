namespace Limilabs.Client.POP3
{
    /// <summary>
    /// Response status.
    /// </summary>
    public enum Pop3ResponseStatus
    {
        /// <summary>
        /// Negative response - not understood or disallowed.
        /// </summary>
        Negative,
        /// <summary>
        /// OK response.
        /// </summary>
        Positive,
        /// <summary>
        /// Another response is needed (e.g. password is also needed to authenticate).
        /// </summary>
        SendMoreData,
        /// <summary>
        /// Error while parsing response.
        /// </summary>
        Error
    }
}
