namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Search criterion ALL: every message in the folder.
    /// </summary>
    internal class AllCriterion : ICriterion
    {
        public void Render(ImapCommand command)
        {
            command.Add("ALL");
        }

        public bool IsASCII()
        {
            return true;
        }
    }
}
