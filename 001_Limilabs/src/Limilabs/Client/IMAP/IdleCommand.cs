using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Runs IDLE (RFC 2177) on the selected folder: waits until the server sends something, the
    /// timeout passes or Stop is called, then ends it with DONE. What the server reported is applied
    /// to the folder's status when the reply is read.
    /// </summary>
    internal class IdleCommand
    {
        private static readonly TimeSpan _poll = TimeSpan.FromMilliseconds(100);
        private readonly Imap _imap;
        private volatile bool _stop;

        public IdleCommand(Imap imap)
        {
            _imap = imap;
        }

        public Task IdleAsync(TimeSpan timeout)
        {
            Idle(timeout);
            return Task.CompletedTask;
        }

        public void Idle(TimeSpan timeout)
        {
            _stop = false;
            ImapCommand command = _imap.Command("IDLE");
            new CommandWriter(_imap).Write(command);
            ImapResponse idling = _imap.ReceiveResponse(command.Tag);
            if (idling.Status != ImapResponseStatus.SendMoreData)
            {
                idling.ThrowIfResponseIsNotPositive();
                return;
            }

            DateTime end = DateTime.UtcNow + timeout;
            while (!_stop && DateTime.UtcNow < end && !_imap.Socket.Poll((int)(_poll.TotalMilliseconds * 1000), SelectMode.SelectRead))
            {
            }

            ((TcpTextClient)_imap).Send("DONE");
            _imap.ReceiveResponse(command.Tag).ThrowIfResponseIsNotPositive();
        }

        /// <summary>
        /// Ends the running IDLE at its next check.
        /// </summary>
        public void Stop()
        {
            _stop = true;
        }
    }
}
