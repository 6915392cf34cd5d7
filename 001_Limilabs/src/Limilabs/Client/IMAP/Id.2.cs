/*
 * Sends one command whose arguments come from IDInformation.GetIDCommand and parses the reply into
 * a new IDInformation through the ID class. Both paths pass false as the flag to the shared send.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Limilabs.Client.IMAP;

namespace Limilabs.Client.IMAP {
	class Id : ImapTask
	{
		public Id(IMAP.Imap imap)
			: base(imap)
		{
		}

		public IDInformation Send(IDInformation id)
		{
			return new ID( base.Send(Build(id), false)).Parse();
		}

		public async Task<IDInformation> SendAsync(IDInformation id, CancellationToken cancel = default)
		{
			return new ID(await base.SendAsync(Build(id), false, cancel)).Parse();
		}

		ImapCommand Build(IDInformation id)
		{
			var cmd = Cmd("");
			cmd.AddSpace();
			cmd.Add(id.GetIDCommand());
			return cmd;
		}
	}
}
