/*
 * Builds one command that names a folder and then a list of status atoms, sends it, and turns the
 * reply into a Status through StatusResponse. Whether HIGHESTMODSEQ is requested depends on the
 * CONDSTORE capability. That capability is read once in the constructor and reused by every Build
 * call.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP {
	[NoLogging(323)]
	class StatusTask : ImapTask
	{
		readonly bool _condStoreEnabled;

		public StatusTask(IMAP.Imap imap)
			: base(imap) {
			_condStoreEnabled = imap.Capabilities.CONDSTORE;
		}

		public Limilabs.Client.IMAP.Status In(FolderInfo folder)
		{
			return new StatusResponse(base.SendCommand(Build(folder))).Status();
		}

		public async Task<Limilabs.Client.IMAP.Status> InAsync(FolderInfo folder, CancellationToken cancel = default)
		{
			return new StatusResponse(await base.SendCommandAsync(Build(folder), cancel)).Status();
		}

		ImapCommand Build(FolderInfo folder)
		{
			var cmd = Cmd("");
			cmd.Space();
			cmd.Argument(folder);
			cmd.Space();
			// The atom list sits between this raw piece and the one written after AddFlags.
			cmd.Raw("");

			AddFlags(_condStoreEnabled, cmd);

			cmd.Raw("");
			return cmd;
		}

		static void AddFlags(bool condStoreEnabled, ImapCommand imapCommand)
		{
			var atoms = new List<string>
			{
				"MESSAGES",
				"RECENT",
				"UIDNEXT",
				"UIDVALIDITY",
				"UNSEEN"
			};

			if (condStoreEnabled)
			{
				atoms.Add("HIGHESTMODSEQ");
			}

			for (int i = 0; i < atoms.Count; i++)
			{
				string atom = atoms[i];
				imapCommand.Atom(atom);

				// Spaces go only between atoms. With CONDSTORE off, the five atoms get four
				// spaces; with it on, six atoms get five. No space is left before the closing raw
				// piece.
				if (i < atoms.Count-1)
				{
					imapCommand.Space();
				}
			}
		}
	}
}
