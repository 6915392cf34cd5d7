namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Imap search result type.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// Returns UIDs
        /// </summary>
        Uids,

        /// <summary>
        /// Returns Numbers
        /// </summary>
        Numbers
    }
}
