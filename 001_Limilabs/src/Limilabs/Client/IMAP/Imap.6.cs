using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP
{
    public partial class Imap : ClientBase
    {
        /// <summary>
        /// Retrieve flags for specified messages.
        /// </summary>
        /// <returns>Flags for each message.</returns>
        internal async Task<GetMessageFlagsResult> GetMessagesFlagsAsync(
            SequenceSet sequence,
            CancellationToken cancel)
        {
            // UID is fetched with FLAGS so each set of flags can be tied to its message.
            var response = await ExecuteFormatAsync("UID FETCH {0} (UID FLAGS)", sequence.ToImapString(), cancel);
            return new GetMessageFlagsResult(response);
        }

        /// <summary>
        /// Set flag for messages.
        /// </summary>
        /// <param name="messageNumbers">Message numbers.</param>
        /// <param name="silent">Don't send a response to this operation.</param>
        /// <param name="flag">Flag to set.</param>
        /// <returns>List of flags for each message.</returns>
        public async Task<List<MessageFlags>> SetMessagesFlagsAsync(
            List<long> messageNumbers,
            bool silent,
            Flag flag,
            CancellationToken cancel)
        {
            CheckLabelSupport();
            Flag.AssertValid(flag);

            // An empty list returns without sending a STORE command, since there are no message
            // numbers to put in the sequence.
            if (messageNumbers.Count == 0)
            {
                return new List<MessageFlags>();
            }

            var sequence = new SequenceSet(messageNumbers);
            var response = await StoreFlagsAsync(sequence, silent, flag, cancel);

            return new GetMessageFlagsResult(response).GetFlags();
        }

        /// <summary>
        /// Set flag for messages.
        /// </summary>
        /// <param name="uids">UIDs.</param>
        /// <param name="silent">Don't send a response to this operation.</param>
        /// <param name="flag">Flag to set.</param>
        /// <returns>List of flags for each message.</returns>
        public async Task<List<MessageFlags>> SetMessagesFlagsUidsAsync(
            List<long> uids,
            bool silent,
            Flag flag,
            CancellationToken cancel)
        {
            CheckLabelSupport();
            Flag.AssertValid(flag);

            // An empty list returns without sending a UID STORE command, since there are no UIDs
            // to put in the sequence.
            if (uids.Count == 0)
            {
                return new List<MessageFlags>();
            }

            var sequence = new SequenceSet(uids);
            var response = await StoreFlagsUidAsync(sequence, silent, flag, cancel);

            return new GetMessageFlagsResult(response).GetFlags();
        }

        /// <summary>
        /// Retrieve unique ids.
        /// </summary>
        /// <returns>Unique identifiers.</returns>
        internal async Task<GetMessageUIDResult> GetUniqueIDsAsync(
            SequenceSet sequence,
            CancellationToken cancel)
        {
            // Plain FETCH reads the set as message sequence numbers, not UIDs.
            var response = await ExecuteFormatAsync("FETCH {0} (UID {1})", sequence.ToImapString(), GetUidFetchItems(), cancel);
            return new GetMessageUIDResult(response, ResponseOptions);
        }

        /// <summary>
        /// Retrieve unique ids.
        /// </summary>
        /// <returns>Unique identifiers.</returns>
        internal async Task<GetMessageUIDResult> GetUniqueIDsUidAsync(
            SequenceSet sequence,
            CancellationToken cancel)
        {
            // UID FETCH reads the set as UIDs rather than sequence numbers.
            var response = await ExecuteFormatAsync("UID FETCH {0} (UID {1})", sequence.ToImapString(), GetUidFetchItems(), cancel);
            return new GetMessageUIDResult(response, ResponseOptions);
        }

        public async Task<ImapResponse> GetLabelsAsync(SequenceSet sequence, CancellationToken cancel)
        {
            // Returns the raw response; the labels are not parsed here.
            return await ExecuteFormatAsync(
                "FETCH {0} (UID X-GM-LABELS)",
                sequence.ToImapString(), cancel);
        }

        public async Task<ImapResponse> GetLabelsUidAsync(SequenceSet sequence, CancellationToken cancel)
        {
            return await ExecuteFormatAsync(
                "UID FETCH {0} (UID X-GM-LABELS)",
                sequence.ToImapString(), cancel);
        }

        /// <summary>
        /// Read server greeting, start TLS if required, identify if supported and
        /// retrieve server capabilities.
        /// </summary>
        public async Task ConnectAsync(CancellationToken cancel)
        {
            // The greeting is untagged, so the "*" tag is expected before any command has been
            // issued.
            ServerGreeting = await ReceiveResponseAsync("*", cancel);
            GreetingLog.Write(ServerGreeting);

            // Capabilities are taken from the greeting so the STARTTLS and ID checks below can run
            // before any command is sent.
            SetCapabilities(new CapabilityParser().Parse(ServerGreeting.Message));

            if (Capabilities.StartTlsRequired)
            {
                await StartTLSAsync(false, cancel);
            }

            if (Capabilities.Supports(ImapExtension.ID))
            {
                await IdentifyAsync(cancel);
            }

            // Re-read the capabilities after STARTTLS and ID, because a server may advertise a
            // different set once TLS is active, so the greeting's list can be stale.
            await RefreshCapabilitiesAsync(cancel);
        }

        /// <summary>
        /// Login. Supplied username and password are obfuscated in log file.
        /// </summary>
        /// <param name="user">Username.</param>
        /// <param name="password">Password.</param>
        public async Task LoginAsync(string user, string password, CancellationToken cancel)
        {
            // Registered before the command is built, so the user name and password are masked in
            // any log line that contains them.
            ClientBase.HideInLog(user, password);

            var command = CreateCommand();
            // Attaches the filter to this command so its logged text passes through the masking.
            command.SecretFilter = SecretFilter;

            command.Append("LOGIN");
            command.Append(" ");
            command.AppendQuoted(user);
            command.Append(" ");
            command.AppendQuoted(password);

            var response = await SendCommandAsync(command, cancel);
            await HandleLoginResponseAsync(response, cancel);
        }

        public async Task GetAndSetServerIDAsync(CancellationToken cancel)
        {
            ServerIDInformation = await new GetServerIDCommand(this).ExecuteAsync(IDInformation, cancel);
        }

        /// <summary>
        /// Returns folder info if available.
        /// </summary>
        public async Task<FolderInfo?> GetFolderInfoAsync(FolderInfo folderInfo, CancellationToken cancel)
        {
            var query = FolderQuery.ForFolder(folderInfo);

            var result = await FindFoldersAsync(query, cancel);
            // Only the first match is used; null when the server lists nothing.
            return result.Count == 0 ? null : result[0];
        }

        /// <summary>
        /// Returns folder separator character if available.
        /// </summary>
        public async Task<char?> GetFolderSeparatorCharacter(CancellationToken cancel)
        {
            var query = FolderQuery.Root();

            var result = await FindFoldersAsync(query, cancel);
            // The separator comes from the first entry returned for the root query; null when
            // nothing is listed.
            return result.Count == 0 ? null : result[0].SeparatorCharacter;
        }

        internal async Task<List<FolderInfo>> ListSubscribedFoldersAsync(FolderQuery query, CancellationToken cancel)
        {
            // LSUB returns only subscribed folders, while LIST below returns all matching folders.
            var response = await SendCommandAsync(CreateListCommand("LSUB", query), cancel);
            return new LsubResult(response).GetFolders();
        }

        internal async Task<List<FolderInfo>> ListFoldersAsync(FolderQuery query, CancellationToken cancel)
        {
            var response = await SendCommandAsync(CreateListCommand("LIST", query), cancel);
            return new ListResult(response).GetFolders();
        }
    }
}
