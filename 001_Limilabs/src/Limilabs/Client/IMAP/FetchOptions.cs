namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// How the message data of a FETCH reply is read.
    /// </summary>
    internal enum FetchOptions
    {
        Default,

        /// <summary>Body structures keep the extension data of their parts.</summary>
        Extended
    }
}
