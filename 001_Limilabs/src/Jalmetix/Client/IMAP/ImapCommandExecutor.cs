namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Sends a built command and returns the server's reply.
    /// </summary>
    internal delegate ImapResponse ImapCommandExecutor(ImapCommandList commands);
}
