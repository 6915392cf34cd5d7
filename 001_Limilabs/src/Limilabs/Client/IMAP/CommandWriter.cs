using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Sends a command line (tag, space, command) through the client's Send, which checks the
    /// licence and the connection first and logs the line.
    /// </summary>
    internal class CommandWriter
    {
        private readonly Imap _imap;

        public CommandWriter(Imap imap)
        {
            _imap = imap;
        }

        public void Write(ImapCommand command)
        {
            ((TcpTextClient)_imap).Send(command.ToString());
        }

        public Task WriteAsync(ImapCommand command, CancellationToken cancel)
        {
            cancel.ThrowIfCancellationRequested();
            Write(command);
            return Task.CompletedTask;
        }
    }
}
