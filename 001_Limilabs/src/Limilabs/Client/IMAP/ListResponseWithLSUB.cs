namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// The subscribed folders of an LSUB reply, read as a LIST reply's.
    /// </summary>
    internal class ListResponseWithLSUB : FolderListResponse
    {
        public ListResponseWithLSUB(ImapResponse response) : base(response, "LSUB")
        {
        }
    }
}
