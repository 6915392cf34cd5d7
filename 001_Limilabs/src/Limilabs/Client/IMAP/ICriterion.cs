namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Search criterion.
    /// </summary>
    public interface ICriterion
    {
        /// <summary>
        /// Renders search criterion.
        /// </summary>
        /// <param name="command">Imap command.</param>
        void Render(ImapCommand command);
        
        /// <summary>
        /// Determines whether content of the all criterions is ASCII.
        /// </summary>
        bool IsASCII();
    }
}
