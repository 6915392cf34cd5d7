using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP;

public partial class Imap
{
    async Task<List<MessageFlags>> FlagMessageByUIDAsync(List<long> uids, bool silent, Flag flag, CancellationToken cancel = default)
    {
        EnsureLoggedIn();
        EnsureFolderSelected();

        if (uids.Count == 0)
            return [];

        return await StoreFlagsByUidListAsync(uids, silent, flag, cancel).ConfigureAwait(false);
    }

    /// <summary>Adds/Overrides flag to message by message number (from 1 to N).</summary>
    public Task<List<MessageFlags>> FlagMessageByNumberAsync(List<long> messageNumbers, Flag flag, CancellationToken cancel = default)
    {
        return FlagMessageByNumberAsync(messageNumbers, false, flag, cancel);
    }

    async Task<List<MessageFlags>> FlagMessageByNumberAsync(List<long> messageNumbers, bool silent, Flag flag, CancellationToken cancel = default)
    {
        EnsureLoggedIn();
        EnsureFolderSelected();

        if (messageNumbers.Count == 0)
            return [];

        ImapResponse response = await StoreFlagByNumberAsync(new SequenceSet(messageNumbers), silent, flag, cancel).ConfigureAwait(false);

        return new FlagsResponse(response).GetFlags();
    }

    /// <summary>Removes the specified flag from the set of specified message's flags.</summary>
    public async Task<List<Flag>> UnflagMessageByUIDAsync(long uid, Flag flag, CancellationToken cancel = default)
    {
        EnsureFolderSelected();
        Flag.EnsureValid(flag);

        ImapResponse response = await SendUID_UnflagMessageAsync(new SequenceSet(uid), flag, cancel).ConfigureAwait(false);

        return new FlagsResponse(response).GetFlags(MessageKey.ForUid(uid));
    }

    /// <summary>Removes the specified flag from the set of specified message's flags.<br />Requires message number (1 based).</summary>
    public async Task<List<Flag>> UnflagMessageByNumberAsync(long messageNumber, Flag flag, CancellationToken cancel = default)
    {
        EnsureFolderSelected();
        Flag.EnsureValid(flag);

        ImapResponse response = await SendNumber_UnflagMessageAsync(new SequenceSet(messageNumber), flag, cancel).ConfigureAwait(false);

        return new FlagsResponse(response).GetFlags(MessageKey.ForNumber(messageNumber));
    }

    /// <summary>Removes the specified flag from the set of specified messages flags.</summary>
    public async Task<List<MessageFlags>> UnflagMessageByUIDAsync(List<long> uids, Flag flag, CancellationToken cancel = default)
    {
        EnsureFolderSelected();
        Flag.EnsureValid(flag);

        if (uids.Count == 0)
            // Early return for performance gain
            return [];

        ImapResponse response = await SendUID_UnflagMessageAsync(new SequenceSet(uids), flag, cancel).ConfigureAwait(false);

        return new FlagsResponse(response).GetFlags();
    }

    /// <summary>Removes the specified flag from the set of specified message's flags.<br />Requires message number (1 based).</summary>
    public async Task<List<MessageFlags>> UnflagMessageByNumberAsync(List<long> messageNumbers, Flag flag, CancellationToken cancel = default)
    {
        EnsureFolderSelected();
        Flag.EnsureValid(flag);

        if (messageNumbers.Count == 0)
            // Early return for performance gain
            return [];

        ImapResponse response = await SendNumber_UnflagMessageAsync(new SequenceSet(messageNumbers), flag, cancel).ConfigureAwait(false);

        return new FlagsResponse(response).GetFlags();
    }

    Task<ImapResponse> SendUID_UnflagMessageAsync(SequenceSet sequence, bool silent, Flag flag, CancellationToken cancel = default)
    {
        return AssureOkAsync("UID STORE {0} {1} ({2})", sequence.ToImapString(), silent ? "-FLAGS.SILENT" : "-FLAGS", flag.FullName, cancel);
    }

    Task<ImapResponse> SendUID_UnflagMessageAsync(SequenceSet sequence, Flag flag, CancellationToken cancel = default)
    {
        return AssureOkAsync("UID STORE {0} {1} ({2})", sequence.ToImapString(), "-FLAGS", flag.FullName, cancel);
    }

    Task<ImapResponse> SendNumber_UnflagMessageAsync(SequenceSet sequence, bool silent, Flag flag, CancellationToken cancel = default)
    {
        return AssureOkAsync("STORE {0} {1} ({2})", sequence.ToImapString(), silent ? "-FLAGS.SILENT" : "-FLAGS", flag.FullName, cancel);
    }

    Task<ImapResponse> SendNumber_UnflagMessageAsync(SequenceSet sequence, Flag flag, CancellationToken cancel = default)
    {
        return AssureOkAsync("STORE {0} {1} ({2})", sequence.ToImapString(), "-FLAGS", flag.FullName, cancel);
    }

    /// <summary>Marks the message with UID as 'visited'.</summary>
    public Task<List<Flag>> MarkMessageSeenByUIDAsync(long uid, CancellationToken cancel = default)
    {
        return FlagMessageByUIDAsync(uid, Flag.Seen, cancel);
    }

    /// <summary>Marks the message with specified number (from 1 to N) as 'visited'.</summary>
    public Task<List<Flag>> MarkMessageSeenByNumberAsync(long messageNumber, CancellationToken cancel = default)
    {
        return FlagMessageByNumberAsync(messageNumber, Flag.Seen, cancel);
    }

    /// <summary>Marks the messages with UIDs as 'visited'.</summary>
    public Task<List<MessageFlags>> MarkMessageSeenByUIDAsync(List<long> uids, CancellationToken cancel = default)
    {
        return FlagMessageByUIDAsync(uids, Flag.Seen, cancel);
    }

    /// <summary>Marks the messages with specified numbers (from 1 to N) as 'visited'.</summary>
    public Task<List<MessageFlags>> MarkMessageSeenByNumberAsync(List<long> messageNumbers, CancellationToken cancel = default)
    {
        return FlagMessageByNumberAsync(messageNumbers, Flag.Seen, cancel);
    }

    /// <summary>Removes the 'visited' flag from the message with UID.</summary>
    public Task<List<Flag>> MarkMessageUnseenByUIDAsync(long uid, CancellationToken cancel = default)
    {
        return UnflagMessageByUIDAsync(uid, Flag.Seen, cancel);
    }

    /// <summary>Removes the 'visited' flag from the message with specified number (from 1 to N).</summary>
    public Task<List<Flag>> MarkMessageUnseenByNumberAsync(long messageNumber, CancellationToken cancel = default)
    {
        return UnflagMessageByNumberAsync(messageNumber, Flag.Seen, cancel);
    }

    /// <summary>Removes the 'visited' flag from the messages with UIDs.</summary>
    public Task<List<MessageFlags>> MarkMessageUnseenByUIDAsync(List<long> uids, CancellationToken cancel = default)
    {
        return UnflagMessageByUIDAsync(uids, Flag.Seen, cancel);
    }

    /// <summary>Removes the 'visited' flag from the message with specified numbers (from 1 to N).</summary>
    public Task<List<MessageFlags>> MarkMessageUnseenByNumberAsync(List<long> messageNumbers, CancellationToken cancel = default)
    {
        return UnflagMessageByNumberAsync(messageNumbers, Flag.Seen, cancel);
    }

    /// <summary>
    /// Get a list of labels for a specific gmail message by unique identifier (UID).
    /// </summary>
    public async Task<List<string>> GmailGetLabelsByUIDAsync(long uid, CancellationToken cancel = default)
    {
        EnsureFolderSelected();

        ImapResponse data = await Internal_GmailGetLabelsByUIDAsync(new SequenceSet(uid), cancel)
            .ConfigureAwait(false);

        return new GmailLabels(data).GetLabels(MessageKey.ForUid(uid));
    }

    /// <summary>
    /// Get a list of labels for a specific gmail message based upon its index in the mailbox.
    /// </summary>
    public async Task<List<string>> GmailGetLabelsByNumberAsync(long messageNumber, CancellationToken cancel = default)
    {
        EnsureFolderSelected();

        ImapResponse data = await Internal_GmailGetLabelsByNumberAsync(new SequenceSet(messageNumber), cancel)
            .ConfigureAwait(false);

        return new GmailLabels(data).GetLabels(MessageKey.ForNumber(messageNumber));
    }

    /// <summary>
    /// Get a list of labels for a specific gmail messages by unique identifier (UID).
    /// </summary>
    public async Task<List<GmailMessageLabels>> GmailGetLabelsByUIDAsync(List<long> uids, CancellationToken cancel = default)
    {
        EnsureFolderSelected();

        if (uids.Count == 0)
            return [];

        ImapResponse data = await Internal_GmailGetLabelsByUIDAsync(new SequenceSet(uids), cancel)
            .ConfigureAwait(false);

        return new GmailLabels(data).GetLabels();
    }

    /// <summary>
    /// Get a list of labels for a specific gmail messages based upon its index in the mailbox.
    /// </summary>
    public async Task<List<GmailMessageLabels>> GmailGetLabelsByNumberAsync(List<long> messageNumbers, CancellationToken cancel = default)
    {
        EnsureFolderSelected();

        if (messageNumbers.Count == 0)
            return [];

        ImapResponse data = await Internal_GmailGetLabelsByNumberAsync(new SequenceSet(messageNumbers), cancel)
            .ConfigureAwait(false);

        return new GmailLabels(data).GetLabels();
    }

    async Task<ImapResponse> Internal_GmailGetLabelsByUIDAsync(SequenceSet sequence, CancellationToken cancel = default)
    {
        return await GetLabelsUidAsync(sequence, cancel).ConfigureAwait(false);
    }

    async Task<ImapResponse> Internal_GmailGetLabelsByNumberAsync(SequenceSet sequences, CancellationToken cancel = default)
    {
        return await GetLabelsAsync(sequences, cancel).ConfigureAwait(false);
    }

    /// <summary>
    /// Add label to a specified gmail messages by unique identifier (UID).
    /// </summary>
    public Task<List<GmailMessageLabels>> GmailLabelMessageByUIDAsync(List<long> uids, string label, CancellationToken cancel = default)
    {
        return GmailLabelMessageByUIDAsync(uids, [label], cancel);
    }

    /// <summary>
    /// Add label to a specified gmail message based upon its index in the mailbox.
    /// </summary>
    public Task<List<GmailMessageLabels>> GmailLabelMessageByNumberAsync(List<long> messageNumbers, string label, CancellationToken cancel = default)
    {
        return GmailLabelMessageByNumberAsync(messageNumbers, [label], cancel);
    }

    /// <summary>
    /// Add labels to a specified gmail messages by unique identifier (UID).
    /// </summary>
    public async Task<List<GmailMessageLabels>> GmailLabelMessageByUIDAsync(List<long> uids, List<string> labels, CancellationToken cancel = default)
    {
        return await new GmailModifyLabels(this).GmailLabelMessageByUIDAsync(uids, labels, cancel).ConfigureAwait(false);
    }

    /// <summary>
    /// Add labels to a specified gmail message based upon its index in the mailbox.
    /// </summary>
    public async Task<List<GmailMessageLabels>> GmailLabelMessageByNumberAsync(List<long> messageNumbers, List<string> labels, CancellationToken cancel = default)
    {
        return await new GmailModifyLabels(this).GmailLabelMessageByNumberAsync(messageNumbers, labels, cancel).ConfigureAwait(false);
    }

    /// <summary>
    /// Add label to a specified gmail message by unique identifier (UID).
    /// </summary>
    public Task<List<string>> GmailLabelMessageByUIDAsync(long uid, string label, CancellationToken cancel = default)
    {
        return GmailLabelMessageByUIDAsync(uid, [label], cancel);
    }

    /// <summary>
    /// Add label to a specified gmail message based upon its index in the mailbox.
    /// </summary>
    public Task<List<string>> GmailLabelMessageByNumberAsync(long messageNumber, string label, CancellationToken cancel = default)
    {
        return GmailLabelMessageByNumberAsync(messageNumber, [label], cancel);
    }

    /// <summary>
    /// Add labels to a specified gmail message by unique identifier (UID).
    /// </summary>
    public Task<List<string>> GmailLabelMessageByUIDAsync(long uid, List<string> labels, CancellationToken cancel = default)
    {
        return new GmailModifyLabels(this).GmailLabelMessageByUIDAsync(uid, labels, cancel);
    }

    /// <summary>
    /// Add labels to a specified gmail message based upon its index in the mailbox.
    /// </summary>
    public Task<List<string>> GmailLabelMessageByNumberAsync(long messageNumber, List<string> labels, CancellationToken cancel = default)
    {
        return new GmailModifyLabels(this).GmailLabelMessageByNumberAsync(messageNumber, labels, cancel);
    }

    /// <summary>
    /// Remove label to a specified gmail message by unique identifier (UID).
    /// </summary>
    public Task<List<string>> GmailUnlabelMessageByUIDAsync(long uid, string label, CancellationToken cancel = default)
    {
        return new GmailModifyLabels(this).GmailUnlabelMessageByUIDAsync(uid, label, cancel);
    }

    /// <summary>
    /// Remove label to a specified gmail message based upon its index in the mailbox.
    /// </summary>
    public Task<List<string>> GmailUnlabelMessageByNumberAsync(long messageNumber, string label, CancellationToken cancel = default)
    {
        return new GmailModifyLabels(this).GmailUnlabelMessageByNumberAsync(messageNumber, label, cancel);
    }

    /// <summary>
    /// Remove label to a specified gmail messages by unique identifier (UID).
    /// </summary>
    public async Task<List<GmailMessageLabels>> GmailUnlabelMessageByUIDAsync(List<long> uids, string label, CancellationToken cancel = default)
    {
        return await new GmailModifyLabels(this).GmailUnlabelMessageByUIDAsync(uids, label, cancel).ConfigureAwait(false);
    }

    /// <summary>
    /// Remove label to a specified gmail message based upon its index in the mailbox.
    /// </summary>
    public async Task<List<GmailMessageLabels>> GmailUnlabelMessageByNumberAsync(List<long> messageNumbers, string label, CancellationToken cancel = default)
    {
        return await new GmailModifyLabels(this).GmailUnlabelMessageByNumberAsync(messageNumbers, label, cancel).ConfigureAwait(false);
    }

    /// <summary>Removes the message from current folder.</summary>
    public Task DeleteMessageByUIDAsync(long uid, CancellationToken cancel = default)
    {
        return DeleteMessageByUIDAsync([uid], cancel);
    }

    /// <summary>Removes the message from current folder.</summary>
    public Task DeleteMessageByNumberAsync(long messageNumber, CancellationToken cancel = default)
    {
        return DeleteMessageByNumberAsync([messageNumber], cancel);
    }

    /// <summary>Removes the messages from current folder.</summary>
    public async Task DeleteMessageByUIDAsync(List<long> uids, CancellationToken cancel = default)
    {
        EnsureFolderSelected();

        await FlagMessageByUIDAsync(uids, Flag.Deleted, cancel).ConfigureAwait(false);
        await Expunge(cancel).ConfigureAwait(false);
    }

    /// <summary>Removes the messages from current folder.</summary>
    public async Task DeleteMessageByNumberAsync(List<long> messageNumbers, CancellationToken cancel = default)
    {
        EnsureFolderSelected();

        await FlagMessageByNumberAsync(messageNumbers, Flag.Deleted, cancel).ConfigureAwait(false);
        await Expunge(cancel).ConfigureAwait(false);
    }

    Task Expunge(CancellationToken cancel = default)
    {
        return SendCommandAsync("EXPUNGE", cancel);
    }

    /// <summary>
    /// Copies message with UID to the destination folder.
    /// </summary>
    /// <returns>
    /// Message UID after operation. Returns null if server does not support it.
    /// </returns>
    public Task<long?> CopyByUIDAsync(long uid, string destinationFolder, CancellationToken cancel = default)
    {
        return CopyByUIDAsync(uid, ToFolder(destinationFolder), cancel);
    }

    /// <summary>
    /// Copies message with specified number (from 1 to N) to the destination folder.
    /// </summary>
    /// <returns>
    /// Message UID after operation. Returns null if server does not support it.
    /// </returns>
    public Task<long?> CopyByNumberAsync(long messageNumber, string destinationFolder, CancellationToken cancel = default)
    {
        return CopyByNumberAsync(messageNumber, ToFolder(destinationFolder), cancel);
    }

    /// <summary>
    /// Copies messages with UIDs to the destination folder.
    /// </summary>
    /// <returns>
    /// Message UIDs after operation. Returns null if server does not support it.
    /// </returns>
    public async Task<long?> CopyByUIDAsync(long uid, FolderInfo destinationFolder, CancellationToken cancel = default)
    {
        List<long> uids = await CopyByUIDAsync([uid], destinationFolder, cancel).ConfigureAwait(false);

        if (uids.Count > 0)
            return uids[0];

        return null;
    }

    /// <summary>
    /// Copies messages with specified numbers (from 1 to N) to the destination folder.
    /// </summary>
    /// <returns>
    /// Message UIDs after operation. Returns null if server does not support it.
    /// </returns>
    public async Task<long?> CopyByNumberAsync(long messageNumber, FolderInfo destinationFolder, CancellationToken cancel = default)
    {
        List<long> uids = await CopyByNumberAsync([messageNumber], destinationFolder, cancel).ConfigureAwait(false);

        if (uids.Count > 0)
            return uids[0];

        return null;
    }

    /// <summary>
    /// Copies messages with UIDs to the destination folder.
    /// </summary>
    /// <returns>
    /// Message UIDs after operation. Returns empty list if server does not support it.
    /// </returns>
    public Task<List<long>> CopyByUIDAsync(List<long> uids, FolderInfo destinationFolder, CancellationToken cancel = default)
    {
        return new MoveCommand(this).MoveAsync(uids, destinationFolder, cancel);
    }

    /// <summary>
    /// Copies messages with specified numbers (from 1 to N) to the destination folder.
    /// </summary>
    /// <returns>
    /// Message UIDs after operation. Returns empty list if server does not support it.
    /// </returns>
    public Task<List<long>> CopyByNumberAsync(List<long> messageNumbers, FolderInfo destinationFolder, CancellationToken cancel = default)
    {
        return new MoveCommand(this).MoveByMessageNumbersAsync(messageNumbers, destinationFolder, cancel);
    }

    /// <summary>
    /// Copies messages with UIDs to the destination folder.
    /// </summary>
    /// <returns>
    /// Message UIDs after operation. Returns empty list if server does not support it.
    /// </returns>
    public Task<List<long>> CopyByUIDAsync(List<long> uids, string destinationFolder, CancellationToken cancel = default)
    {
        return CopyByUIDAsync(uids, ToFolder(destinationFolder), cancel);
    }

    /// <summary>
    /// Copies messages with specified numbers (from 1 to N) to the destination folder.
    /// </summary>
    /// <returns>
    /// Message UIDs after operation. Returns empty list if server does not support it.
    /// </returns>
    public Task<List<long>> CopyByNumberAsync(List<long> messageNumbers, string destinationFolder, CancellationToken cancel = default)
    {
        return CopyByNumberAsync(messageNumbers, ToFolder(destinationFolder), cancel);
    }

    /// <summary>Moves messages with UIDs to the destination folder.</summary>
    /// <returns>
    /// Message UIDs after operation. Returns null if server does not support it.
    /// </returns>
    public async Task<long?> MoveByUIDAsync(long uid, FolderInfo destinationFolder, CancellationToken cancel = default)
    {
        List<long> uids = await MoveByUIDAsync([uid], destinationFolder, cancel).ConfigureAwait(false);

        if (uids.Count > 0)
            return uids[0];

        return null;
    }

    /// <summary>Moves messages with UIDs to the destination folder.</summary>
    /// <returns>
    /// Message UIDs after operation. Returns null if server does not support it.
    /// </returns>
    public async Task<long?> MoveByNumberAsync(long messageNumber, FolderInfo destinationFolder, CancellationToken cancel = default)
    {
        List<long> uids = await MoveByNumberAsync([messageNumber], destinationFolder, cancel).ConfigureAwait(false);

        if (uids.Count > 0)
            return uids[0];

        return null;
    }

    /// <summary>Moves messages with UIDs to the destination folder.</summary>
    /// <returns>
    /// Message UIDs after operation. Returns null if server does not support it.
    /// </returns>
    public Task<long?> MoveByUIDAsync(long uid, string destinationFolder, CancellationToken cancel = default)
    {
        return MoveByUIDAsync(uid, ToFolder(destinationFolder), cancel);
    }

    /// <summary>Moves messages with UIDs to the destination folder.</summary>
    /// <returns>
    /// Message UIDs after operation. Returns null if server does not support it.
    /// </returns>
    public Task<long?> MoveByNumberAsync(long messageNumber, string destinationFolder, CancellationToken cancel = default)
    {
        return MoveByNumberAsync(messageNumber, ToFolder(destinationFolder), cancel);
    }

    /// <summary>
    /// Moves messages with UIDs to the destination folder.
    /// </summary>
    /// <returns>
    /// Message UIDs after operation. Returns empty list if server does not support it.
    /// </returns>
    public Task<List<long>> MoveByUIDAsync(List<long> uids, string destinationFolder, CancellationToken cancel = default)
    {
        return MoveByUIDAsync(uids, ToFolder(destinationFolder), cancel);
    }

    /// <summary>
    /// Moves messages with specified numbers (from 1 to N) to the destination folder.
    /// </summary>
    /// <returns>
    /// Message UIDs after operation. Returns empty list if server does not support it.
    /// </returns>
    public Task<List<long>> MoveByNumberAsync(List<long> messageNumbers, string destinationFolder, CancellationToken cancel = default)
    {
        return MoveByNumberAsync(messageNumbers, ToFolder(destinationFolder), cancel);
    }

    /// <summary>
    /// Moves messages with UIDs to the destination folder.
    /// </summary>
    /// <returns>
    /// Message UIDs after operation. Returns empty list if server does not support it.
    /// </returns>
    public async Task<List<long>> MoveByUIDAsync(List<long> uids, FolderInfo destinationFolder, CancellationToken cancel = default)
    {
        EnsureFolderSelected();
        if (uids.Count == 0)
            return [];

        if (_capabilities.SupportsMove())
        {
            ImapCommand command = Command("UID MOVE");
            command.AddSpace();
            command.Add(new SequenceSet(uids).ToImapString());
            command.AddSpace();
            command.AddFolder(destinationFolder);

            var data = await ExecuteOkAsync(command, cancel).ConfigureAwait(false);

            return new CopyUidParser(data).DestinationUids;
        }

        // Non rfc3501 move, same as copy & delete
        List<long> newMessageUids = await CopyByUIDAsync(uids, destinationFolder, cancel).ConfigureAwait(false);
        await DeleteMessageByUIDAsync(uids, cancel).ConfigureAwait(false);

        return newMessageUids;
    }

    /// <summary>
    /// Moves messages with specified numbers (from 1 to N) to the destination folder.
    /// </summary>
    /// <returns>
    /// Message UIDs after operation. Returns empty list if server does not support it.
    /// </returns>
    public async Task<List<long>> MoveByNumberAsync(List<long> messageNumbers, FolderInfo destinationFolder, CancellationToken cancel = default)
    {
        EnsureFolderSelected();
        if (messageNumbers.Count == 0)
            return [];

        if (_capabilities.SupportsMove())
        {
            ImapCommand command = Command("MOVE");
            command.AddSpace();
            command.Add(new SequenceSet(messageNumbers).ToImapString());
            command.AddSpace();
            command.AddFolder(destinationFolder);

            var data = await ExecuteOkAsync(command, cancel).ConfigureAwait(false);

            return new CopyUidParser(data).DestinationUids;
        }

        // Non rfc3501 move, same as copy & delete
        List<long> newMessageUids = await CopyByNumberAsync(messageNumbers, destinationFolder, cancel).ConfigureAwait(false);
        await DeleteMessageByNumberAsync(messageNumbers, cancel).ConfigureAwait(false);

        return newMessageUids;
    }

    /// <summary>Returns namespaces supported by the server.</summary>
    public async Task<Namespaces> GetNamespacesAsync(CancellationToken cancel = default)
    {
        var data = await SendCommandAsync("NAMESPACE", cancel).ConfigureAwait(false);

        return new NamespaceResponse(data).GetNamespaces();
    }

    /// <summary>
    /// Adds the specified folder to the server's set of "active" or "subscribed" folders.
    /// </summary>
    public Task SubscribeFolderAsync(FolderInfo folder, CancellationToken cancel = default)
    {
        return ExecuteFolderCommandAsync("SUBSCRIBE", folder, cancel);
    }

    /// <summary>
    /// Adds the specified folder to the server's set of "active" or "subscribed" folders.
    /// </summary>
    public Task SubscribeFolderAsync(string folder, CancellationToken cancel = default)
    {
        return SubscribeFolderAsync(ToFolder(folder), cancel);
    }

    /// <summary>
    /// Removes the specified folder from the server's set of "active" or "subscribed" folders.
    /// </summary>
    public Task UnsubscribeFolderAsync(FolderInfo folder, CancellationToken cancel = default)
    {
        return ExecuteFolderCommandAsync("UNSUBSCRIBE", folder, cancel);
    }

    /// <summary>
    /// Removes the specified folder from the server's set of "active" or "subscribed" folders.
    /// </summary>
    public Task UnsubscribeFolderAsync(string folder, CancellationToken cancel = default)
    {
        return UnsubscribeFolderAsync(ToFolder(folder), cancel);
    }

    /// <summary>Retrieves a list of subscribed folders.</summary>
    public Task<List<FolderInfo>> GetSubscribedFoldersAsync(CancellationToken cancel = default)
    {
        var query = FolderCommand.SubFoldersOf(SubFolders.All);

        return GetFolders(query, cancel);
    }

    /// <summary>Retrieves a list of subscribed folders.</summary>
    public Task<List<FolderInfo>> GetSubscribedFoldersAsync(string folder, CancellationToken cancel = default)
    {
        return GetSubscribedFoldersAsync(ToFolder(folder), cancel);
    }

    /// <summary>Retrieves a list of subscribed folders.</summary>
    public Task<List<FolderInfo>> GetSubscribedFoldersAsync(FolderInfo folder, CancellationToken cancel = default)
    {
        var query = FolderCommand.SubFoldersOf(folder, SubFolders.All);

        return GetFolders(query, cancel);
    }

    private async Task<List<FolderInfo>> GetFolders(FolderCommand query, CancellationToken cancel = default)
    {
        var command = Command("LSUB", query);

        var data = await ExecuteOkAsync(command, cancel).ConfigureAwait(false);

        return new ListResponseWithLSUB(data).GetFolders();
    }

    /// <summary>Returns a list of all existing folders.</summary>
    public Task<List<FolderInfo>> GetFoldersAsync(CancellationToken cancel = default)
    {
        return GetFoldersAsync(SubFolders.All, cancel);
    }

    /// <summary>Returns a list of all existing folders.</summary>
    public Task<List<FolderInfo>> GetFoldersAsync(SubFolders subFolders, CancellationToken cancel = default)
    {
        var query = FolderCommand.SubFoldersOf(subFolders);
        return ListFoldersAsync(query, cancel);
    }

    /// <summary>Returns all subfolders of the specified parent folder</summary>
    public Task<List<FolderInfo>> GetFoldersAsync(string parent, CancellationToken cancel = default)
    {
        return GetFoldersAsync(ToFolder(parent), cancel);
    }

    /// <summary>Returns all subfolders of the specified parent folder</summary>
    public Task<List<FolderInfo>> GetFoldersAsync(FolderInfo parent, CancellationToken cancel = default)
    {
        return GetFoldersAsync(parent, SubFolders.All, cancel);
    }

    /// <summary>Returns all subfolders of the specified parent folder</summary>
    public Task<List<FolderInfo>> GetFoldersAsync(string parent, SubFolders subFolders, CancellationToken cancel = default)
    {
        return GetFoldersAsync(ToFolder(parent), subFolders, cancel);
    }

    /// <summary>Returns all subfolders of the specified parent folder</summary>
    public Task<List<FolderInfo>> GetFoldersAsync(FolderInfo parent, SubFolders subFolders, CancellationToken cancel = default)
    {
        var query = FolderCommand.SubFoldersOf(parent, subFolders);
        return ListFoldersAsync(query, cancel);
    }

    internal async Task<List<FolderInfo>> GetFoldersAsync(FolderCommand query, CancellationToken cancel = default)
    {
        EnsureLoggedIn();

        var data = await ExecuteOkAsync(Command("LIST", query),
            cancel).ConfigureAwait(false);

        return new FolderListResponse(data).GetFolders();
    }

    /// <summary>Creates a folder on the server.</summary>
    public Task CreateFolderAsync(string folder, CancellationToken cancel = default)
    {
        return ExecuteFolderCommandAsync("CREATE", ToFolder(folder), cancel);
    }

    /// <summary>Deletes a folder on the server.</summary>
    public Task DeleteFolderAsync(FolderInfo folder, CancellationToken cancel = default)
    {
        return ExecuteFolderCommandAsync("DELETE", folder, cancel);
    }

    /// <summary>Deletes a folder on the server.</summary>
    public Task DeleteFolderAsync(string folder, CancellationToken cancel = default)
    {
        return DeleteFolderAsync(ToFolder(folder), cancel);
    }

    /// <summary>Renames a folder on the server.</summary>
    public Task RenameFolderAsync(FolderInfo existingFolder, string newFolder, CancellationToken cancel = default)
    {
        Guard.NotNull(existingFolder, nameof(existingFolder));
        Guard.NotNull(newFolder, nameof(newFolder));

        var command = Command("RENAME");
        command.AddSpace();
        command.AddFolder(existingFolder);
        command.AddSpace();
        command.AddFolder(ToFolder(newFolder));

        return ExecuteOkAsync(command, cancel);
    }

    /// <summary>Renames a folder on the server.</summary>
    public Task RenameFolderAsync(string existingFolder, string newFolder, CancellationToken cancel = default)
    {
        Guard.NotNull(existingFolder, nameof(existingFolder));

        return RenameFolderAsync(ToFolder(existingFolder), newFolder, cancel);
    }
}
