namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// How a server wants the client to list messages: the search that GetAll tries first.
    /// </summary>
    internal enum ImapIdentity
    {
        /// <summary>SEARCH ALL first.</summary>
        Default,

        /// <summary>UID SEARCH 1:* first (servers that answer SEARCH ALL badly).</summary>
        UidSearchFirst
    }
}
