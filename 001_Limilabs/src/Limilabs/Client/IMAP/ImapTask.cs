using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP {
	[NoLogging(81)]
	class ImapTask
	{
		readonly IMAP.Imap _imap;

		public ImapTask(IMAP.Imap imap)
		{
			_imap = imap;
		}

		protected void EnsureReady()
		{
			_imap.EnsureReady();
		}

		protected ImapCommand Cmd(string command)
		{
			return _imap.CreateCommand(command);
		}

		protected ImapResponse SendCommand(ImapCommand cmd)
		{
			return _imap.SendCommand(cmd);
		}

		protected ImapResponse Send(ImapCommand cmd, bool flag)
		{
			return _imap.Send(cmd, flag);
		}

		protected Task<ImapResponse> SendCommandAsync(ImapCommand cmd, CancellationToken cancel = default)
		{
			return _imap.SendCommandAsync(cmd, cancel);
		}

		protected Task<ImapResponse> SendAsync(ImapCommand cmd, bool flag, CancellationToken cancel = default)
		{
			return _imap.SendAsync(cmd, flag, cancel);
		}
	}
}
