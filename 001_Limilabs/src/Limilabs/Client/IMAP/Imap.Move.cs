using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP;

/// <summary>
/// Moves messages from the current folder to a destination folder.
/// </summary>
internal class MoveCommand : ImapTask
{
    public MoveCommand(Imap imap) : base(imap)
    {
    }

    #region Public Methods

    /// <summary>
    /// Moves message(s) from the current folder to the specified destination folder.
    /// </summary>
    /// <param name="uids">Message collection UIDs.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>New message UIDs (can be different than original UIDs).</returns>
    public List<long> Move(List<long> uids, FolderInfo destinationFolder)
    {
        EnsureCanMove(destinationFolder);

        if (uids.Count == 0)
            return [];

        var copyCmd = GetCopyCommand(uids, destinationFolder);
        var response = SendCommand(copyCmd);

        return new CopyUidParser(response).DestinationUids;
    }

    /// <summary>
    /// Moves messages using message numbers instead of UID's.
    /// </summary>
    /// <param name="messageNumbers">Message collection.</param>
    /// <param name="destinationFolder">Destination folder.</param>
    /// <returns>New message UIDs.</returns>
    public List<long> MoveByMessageNumbers(List<long> messageNumbers, FolderInfo destinationFolder)
    {
        EnsureCanMove(destinationFolder);

        if (messageNumbers.Count == 0)
            return [];

        var copyCmd = GetCopyCommandForMessageNumbers(messageNumbers, destinationFolder);
        var response = SendCommand(copyCmd);

        return new CopyUidParser(response).DestinationUids;
    }

    /// <summary>
    /// Asynchronously moves message(s) from the current folder to the specified destination folder.
    /// </summary>
    /// <param name="uids">A list of message UIDs to move.</param>
    /// <param name="destinationFolder">The destination folder.</param>
    /// <param name="cancel">A cancellation token for the asynchronous operation.</param>
    /// <returns>A task that represents the asynchronous move operation. The task result is a list of new message UIDs.</returns>
    public async Task<List<long>> MoveAsync(
        List<long> uids,
        FolderInfo destinationFolder,
        CancellationToken cancel = default)
    {
        EnsureCanMove(destinationFolder);

        if (uids.Count == 0)
            return [];

        var copyCmd = GetCopyCommand(uids, destinationFolder);
        var response = await SendCommandAsync(copyCmd, cancel);

        return new CopyUidParser(response).DestinationUids;
    }

    /// <summary>
    /// Asynchronously moves message(s) from the current folder to the specified destination folder using message numbers instead of UID's.
    /// </summary>
    /// <param name="messageNumbers">A list of message numbers to move.</param>
    /// <param name="destinationFolder">The destination folder.</param>
    /// <param name="cancel">A cancellation token for the asynchronous operation.</param>
    /// <returns>A task that represents the asynchronous move operation. The task result is a list of new message UIDs.</returns>
    public async Task<List<long>> MoveByMessageNumbersAsync(
        List<long> messageNumbers,
        FolderInfo destinationFolder,
        CancellationToken cancel = default)
    {
        EnsureCanMove(destinationFolder);

        if (messageNumbers.Count == 0)
            return [];

        var copyCmd = GetCopyCommandForMessageNumbers(messageNumbers, destinationFolder);
        var response = await SendCommandAsync(copyCmd, cancel);

        return new CopyUidParser(response).DestinationUids;
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Checks the client state and the destination folder.
    /// </summary>
    void EnsureCanMove(FolderInfo destinationFolder)
    {
        EnsureReady();
        Guard.NotNull(destinationFolder, nameof(destinationFolder));
    }

    /// <summary>
    /// Creates the copy command.
    /// </summary>
    ImapCommand GetCopyCommand(List<long> uids, FolderInfo destinationFolder)
    {
        var cmd = Cmd("UID COPY");
        cmd.AddSpace();
        var sequenceSet = new SequenceSet(uids);
        cmd.Add(sequenceSet.ToImapString());
        cmd.AddSpace();
        cmd.AddFolder(destinationFolder);
        return cmd;
    }

    /// <summary>
    /// Creates the copy command for message numbers.
    /// </summary>
    ImapCommand GetCopyCommandForMessageNumbers(List<long> messageNumbers, FolderInfo destinationFolder)
    {
        var cmd = Cmd("COPY");
        cmd.AddSpace();

        var sequenceSet = new SequenceSet(messageNumbers);
        cmd.Add(sequenceSet.ToImapString());

        cmd.AddSpace();
        cmd.AddFolder(destinationFolder);
        return cmd;
    }
    #endregion
}
