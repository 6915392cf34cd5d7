namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Builds a LIST or LSUB command: the command's name, then the reference and pattern the
    /// folder selection renders.
    /// </summary>
    internal class Lister
    {
        private readonly string _command;
        private readonly FolderCommand _subject;

        public Lister(string command, FolderCommand subject)
        {
            _command = command;
            _subject = subject;
        }

        public void Configure(ImapCommand command)
        {
            command.Add(_command);
            command.AddSpace();
            _subject.Render(command);
        }
    }
}
