using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP;

/// <summary>
/// Runs commands that take a single folder as argument.
/// </summary>
internal class FolderCommand : ImapCommandBase
{
    public FolderCommand(Imap imap) : base(imap)
    {
    }

    #region Public Methods

    /// <summary>
    /// Runs the specified command for the folder.
    /// </summary>
    /// <param name="command">Command name.</param>
    /// <param name="folder">Folder.</param>
    /// <returns>Server response.</returns>
    public ImapResponse Execute(string command, FolderInfo folder)
    {
        return Run(GetCommand(command, folder));
    }

    /// <summary>
    /// Asynchronously runs the specified command for the folder.
    /// </summary>
    /// <param name="command">Command name.</param>
    /// <param name="folder">Folder.</param>
    /// <param name="cancel">A cancellation token for the asynchronous operation.</param>
    /// <returns>A task whose result is the server response.</returns>
    public Task<ImapResponse> ExecuteAsync(string command, FolderInfo folder, CancellationToken cancel = default)
    {
        return RunAsync(GetCommand(command, folder), cancel);
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Creates the command with the folder as argument.
    /// </summary>
    ImapCommand GetCommand(string command, FolderInfo folder)
    {
        Guard.NotNull(folder, nameof(folder));
        var cmd = CreateCommand(command);
        cmd.AddCommandPart();
        cmd.AddMailbox(folder);
        return cmd;
    }
    #endregion
}
