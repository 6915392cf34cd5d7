/*
 * Checks that the folder, raw message bytes and metadata are non-null, then builds one command
 * from them and sends it through the shared connection. It returns the UID that AppendResponse
 * reads from the reply, which may be null. The sync and async paths share Build and
 * CheckParameters and differ only in how the command is sent.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP {
	[NoLogging(223)]
	class Append : ImapTask
	{
		public Append(IMAP.Imap imap)
			: base(imap)
		{
		}

		public long? Upload(FolderInfo folder, byte[] eml, UploadMessageInfo messageInfo)
		{
			CheckParameters(folder, eml, messageInfo);
			var builder = new AppendResponse(SendCommand(Build(folder, eml, messageInfo)));
			return builder.AppendUID;
		}

		public async Task<long?> UploadAsync(FolderInfo folder, byte[] eml, UploadMessageInfo messageInfo,
			CancellationToken cancel = default)
		{
			CheckParameters(folder, eml, messageInfo);
			var builder = new AppendResponse(await SendCommandAsync(Build(folder, eml, messageInfo),cancel));
			return builder.AppendUID;
		}

		ImapCommand Build(FolderInfo folder, byte[] eml, UploadMessageInfo messageInfo)
		{
			var cmd = Cmd("");
			cmd.Space();
			cmd.Argument(folder);
			cmd.Space();
			messageInfo.Append(cmd);
			// The literal is added last, after the metadata written by messageInfo.Append, so the
			// message bytes follow every other argument.
			cmd.CommandForLiteral(eml);

			return cmd;
		}

		static void CheckParameters(FolderInfo folder, byte[] eml, UploadMessageInfo messageInfo)
		{
			Argument.CheckIfNull(folder, "folder");
			Argument.CheckIfNull(eml, "eml");
			Argument.CheckIfNull(messageInfo, "messageInfo");
		}
	}
}
