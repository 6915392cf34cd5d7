namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Order for IMAP search.
    /// </summary>
    public interface ISorter
    {
        /// <summary>
        /// Renders search criterion.
        /// </summary>
        /// <param name="command">Imap command.</param>
        void Render(ImapCommand command);
    }
}
