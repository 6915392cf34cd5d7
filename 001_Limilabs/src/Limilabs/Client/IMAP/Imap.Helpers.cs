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
        internal async Task<FlagsResponse> GetMessagesFlagsAsync(
            SequenceSet sequence,
            CancellationToken cancel)
        {
            // UID is fetched with FLAGS so each set of flags can be tied to its message.
            var response = await AssureOkAsync("UID FETCH {0} (UID FLAGS)", sequence.ToImapString(), cancel);
            return new FlagsResponse(response);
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
            EnsureFolderSelected();
            Flag.EnsureValid(flag);

            // An empty list returns without sending a STORE command, since there are no message
            // numbers to put in the sequence.
            if (messageNumbers.Count == 0)
            {
                return new List<MessageFlags>();
            }

            var sequence = new SequenceSet(messageNumbers);
            var response = await StoreFlagByNumberAsync(sequence, silent, flag, cancel);

            return new FlagsResponse(response).GetFlags();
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
            EnsureFolderSelected();
            Flag.EnsureValid(flag);

            // An empty list returns without sending a UID STORE command, since there are no UIDs
            // to put in the sequence.
            if (uids.Count == 0)
            {
                return new List<MessageFlags>();
            }

            var sequence = new SequenceSet(uids);
            var response = await StoreFlagByUidAsync(sequence, silent, flag, cancel);

            return new FlagsResponse(response).GetFlags();
        }

        /// <summary>
        /// Retrieve unique ids.
        /// </summary>
        /// <returns>Unique identifiers.</returns>
        internal async Task<MessageInfoResponse> GetUniqueIDsAsync(
            SequenceSet sequence,
            CancellationToken cancel)
        {
            // Plain FETCH reads the set as message sequence numbers, not UIDs.
            var response = await AssureOkAsync("FETCH {0} (UID{1})", sequence.ToImapString(), GetExtraFetchItems(), cancel);
            return new MessageInfoResponse(response);
        }

        /// <summary>
        /// Retrieve unique ids.
        /// </summary>
        /// <returns>Unique identifiers.</returns>
        internal async Task<MessageInfoResponse> GetUniqueIDsUidAsync(
            SequenceSet sequence,
            CancellationToken cancel)
        {
            // UID FETCH reads the set as UIDs rather than sequence numbers.
            var response = await AssureOkAsync("UID FETCH {0} (UID{1})", sequence.ToImapString(), GetExtraFetchItems(), cancel);
            return new MessageInfoResponse(response);
        }

        public async Task<ImapResponse> GetLabelsAsync(SequenceSet sequence, CancellationToken cancel)
        {
            // Returns the raw response; the labels are not parsed here.
            return await AssureOkAsync(
                "FETCH {0} (UID X-GM-LABELS)",
                sequence.ToImapString(), cancel);
        }

        public async Task<ImapResponse> GetLabelsUidAsync(SequenceSet sequence, CancellationToken cancel)
        {
            return await AssureOkAsync(
                "UID FETCH {0} (UID X-GM-LABELS)",
                sequence.ToImapString(), cancel);
        }

        public async Task GetAndSetServerIDAsync(CancellationToken cancel)
        {
            ServerIDInformation = await new Id(this).SendAsync(IDInformation, cancel);
        }

        /// <summary>
        /// Returns folder info if available.
        /// </summary>
        public async Task<FolderInfo?> GetFolderInfoAsync(FolderInfo folderInfo, CancellationToken cancel)
        {
            var query = FolderCommand.Single(folderInfo);

            var result = await GetFoldersAsync(query, cancel);
            // Only the first match is used; null when the server lists nothing.
            return result.Count == 0 ? null : result[0];
        }

        /// <summary>
        /// Returns folder separator character if available.
        /// </summary>
        public async Task<char?> GetFolderSeparatorCharacter(CancellationToken cancel)
        {
            var query = FolderCommand.Empty();

            var result = await GetFoldersAsync(query, cancel);
            // The separator comes from the first entry returned for the root query; null when
            // nothing is listed.
            return result.Count == 0 ? null : result[0].SeparatorCharacter;
        }

        internal async Task<List<FolderInfo>> ListSubscribedFoldersAsync(FolderCommand query, CancellationToken cancel)
        {
            // LSUB returns only subscribed folders, while LIST (GetFoldersAsync) returns all matching folders.
            var response = await ExecuteOkAsync(Command("LSUB", query), cancel);
            return new ListResponseWithLSUB(response).GetFolders();
        }
    }
}
