/*
 * Builds a STATUS command for five counters, runs it through ExecuteCommandAsync and copies the
 * numbers from the untagged STATUS reply into a new Status.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Asks a folder's counters with STATUS (RFC 3501 6.3.10) without selecting it.
    /// </summary>
    internal class StatusSender
    {
        private readonly Imap _imap;

        public StatusSender(Imap imap)
        {
            _imap = imap;
        }

        public async Task<Status> SendAsync(FolderInfo folder, CancellationToken cancel)
        {
            ImapCommand command = _imap.Command("STATUS ");
            command.Add(folder);
            command.Add(" (MESSAGES RECENT UIDNEXT UIDVALIDITY UNSEEN)");
            ImapResponse response = await _imap.ExecuteCommandAsync(command, true, cancel);

            var status = new Status();
            // If several STATUS lines arrive, the last one's values win; with none, the Status
            // stays as its constructor leaves it.
            foreach (string line in response.Lines)
            {
                if (!line.StartsWith("* STATUS ", StringComparison.OrdinalIgnoreCase))
                    continue;
                TokenPart data = TokenPart.Parse(line);
                // A counter that is missing or not a number becomes 0, so 0 cannot tell a missing
                // counter from an empty folder.
                status.MessageCount = TokenConverter.ToNullableLong(data.GetPart("MESSAGES")) ?? 0;
                status.Recent = TokenConverter.ToNullableLong(data.GetPart("RECENT")) ?? 0;
                status.UIDNext = TokenConverter.ToNullableLong(data.GetPart("UIDNEXT")) ?? 0;
                status.UIDValidity = TokenConverter.ToNullableLong(data.GetPart("UIDVALIDITY")) ?? 0;
                status.Unseen = TokenConverter.ToNullableLong(data.GetPart("UNSEEN")) ?? 0;
            }
            return status;
        }
    }
}
