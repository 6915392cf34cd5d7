using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Runs a command whose one argument is a folder (SELECT, EXAMINE, CREATE, DELETE, ...); a
    /// reply other than OK throws.
    /// </summary>
    internal class CommandWithFolderSender
    {
        private readonly Imap _imap;

        public CommandWithFolderSender(Imap imap)
        {
            _imap = imap;
        }

        public ImapResponse Send(string command, FolderInfo folder)
        {
            return _imap.ExecuteCommand(Build(command, folder));
        }

        public Task<ImapResponse> SendAsync(string command, FolderInfo folder, CancellationToken cancel)
        {
            return _imap.ExecuteCommandAsync(Build(command, folder), true, cancel);
        }

        private ImapCommand Build(string command, FolderInfo folder)
        {
            Guard.NotNull(folder, nameof(folder));
            ImapCommand imapCommand = _imap.Command(command);
            imapCommand.AddSpace();
            imapCommand.Add(folder);
            return imapCommand;
        }
    }
}
