using System;
using System.Threading;
using System.Threading.Tasks;
using Limilabs.Client.IMAP;

namespace Limilabs.Client.IMAP {
	[NoLogging(128)]
	class Id : ImapTask
	{
		public Id(IMAP.Imap imap)
			: base(imap)
		{
		}

		public IDInformation Send(IDInformation id)
		{
			return new IdResponse( base.Send(Build(id), false)).ID();
		}

		public async Task<IDInformation> SendAsync(IDInformation id, CancellationToken cancel = default)
		{
			return new IdResponse(await base.SendAsync(Build(id), false, cancel)).ID();
		}

		ImapCommand Build(IDInformation id)
		{
			var cmd = Cmd("");
			cmd.Space();
			id.Prepare(cmd);
			return cmd;
		}
	}
}
