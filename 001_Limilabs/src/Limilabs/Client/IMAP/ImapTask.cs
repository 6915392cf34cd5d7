/*
 * Base class for per-command helpers. It holds the Imap connection given at construction and
 * forwards command creation and execution to it, so each subclass only builds arguments and parses
 * replies.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP {
		class ImapTask
	{
		readonly IMAP.Imap _imap;

		public ImapTask(IMAP.Imap imap)
		{
			_imap = imap;
		}

		protected void EnsureReady()
		{
			_imap.EnsureFolderSelected();
		}

		protected ImapCommand Cmd(string command)
		{
			return _imap.Command(command);
		}

		protected ImapResponse SendCommand(ImapCommand cmd)
		{
			return _imap.ExecuteCommand(cmd);
		}

		protected ImapResponse Send(ImapCommand cmd, bool flag)
		{
			return _imap.ExecuteCommand(cmd, flag);
		}

		/// <summary>
		/// The unflagged async path goes to ExecuteOkAsync, while its synchronous counterpart calls
		/// ExecuteCommand.
		/// </summary>
		protected Task<ImapResponse> SendCommandAsync(ImapCommand cmd, CancellationToken cancel = default)
		{
			return _imap.ExecuteOkAsync(cmd, cancel);
		}

		protected Task<ImapResponse> SendAsync(ImapCommand cmd, bool flag, CancellationToken cancel = default)
		{
			return _imap.ExecuteCommandAsync(cmd, flag, cancel);
		}
	}
}
