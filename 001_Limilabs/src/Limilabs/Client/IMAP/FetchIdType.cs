namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Whether a fetch names its message by UID or by message number.
    /// </summary>
    internal enum FetchIdType
    {
        Uid,
        MessageNumber
    }
}
