using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP;

/// <summary>
/// IMAP client, (RFC 2060, RFC 1730).
///
/// Quote:
///
/// "The Internet Message Access Protocol (IMAP) permits a client to access and
/// manipulate electronic mail messages on a server."
/// </summary>
/// <example>
///     To save message to hard drive:
///     <code>
///        imap.GetMessageByUID(uid).Save(@"c:\message.eml");
/// </code>
/// </example>
public partial class Imap : ClientBase
{
    /// <summary>
    /// Log in to the server.
    /// </summary>
    /// <param name="method">IMAP command. For example: "AUTHENTICATE login".</param>
    /// <param name="initialResponse">Base64 encoded login and password.</param>
    /// <param name="cancel"></param>
    async Task LoginWithInitialResponseAsync(string method, string? initialResponse, CancellationToken cancel)
    {
        ImapResponse response;

        // We have a choice here:
        //  - Send initialResponse with the first command: many servers don't support this and won't authenticate.
        //  - Send first command, wait for a response, send initialResponse: this is what Outlook.com wants, fails otherwise.
        if (Configuration.AuthWithoutInitialResponse)
        {
            // method without base64 initialResponse
            response = await AuthenticateWithoutInitialResponseAsync(method, initialResponse, cancel).ConfigureAwait(false);
        }
        else
        {
            // method with base64 initialResponse
            response = await AuthenticateWithInitialResponseAsync(method, initialResponse, cancel).ConfigureAwait(false);
            if (response.Status == ImapResponseStatus.SendMoreData)
            {
                response = await SendCommandAsync(initialResponse, cancel).ConfigureAwait(false);
            }
        }

        if (response.Status == ImapResponseStatus.Error &&
            Configuration.RetryAuthWithoutInitialResponse)
        {
            // error, give it a try with another variant
            response = await AuthenticateWithoutInitialResponseAsync(method, initialResponse, cancel).ConfigureAwait(false);
        }

        response.ThrowIfResponseIsNotPositive();
        await ReportServerCapabilitiesAsync(response, cancel).ConfigureAwait(false);
    }

    /// <summary>
    /// Log out and close the connection.
    /// </summary>
    /// <param name="throwException">If true, an exception is thrown if the operation fails.</param>
    /// <param name="cancel"></param>
    async Task CloseTaggedAsync(bool throwException, CancellationToken cancel)
    {
        using var guard = BeRobust();

        var command = Command();
        command.Add("LOGOUT");

        await WriteCommandAsync(command, cancel).ConfigureAwait(false);

        var response = ReceiveResponseNow(command.Tag);
        response.IsImplicitLogout = true;

        await ReadResponseAsync(response, cancel).ConfigureAwait(false);

        if (throwException)
        {
            response.ThrowIfResponseIsNotPositive();
        }
    }

    #region Protected and Private

    async Task AddResponseAsync(ImapResponse response, CancellationToken cancel)
    {
        ThrowIfDisposed();

        try
        {
            response.ReadUntilFinalResponse(_writer);
        }
        catch
        {
            State = ClientState.Broken;
            throw;
        }

        ReportStatusChanges(response);
    }

    /// <summary>
    /// Send command to the server. Following channels are available: telnet, ssl.
    /// </summary>
    /// <param name="command">Complete ImapCommand that will be sent to IMAP server.</param>
    /// <param name="cancel"></param>
    async Task<ImapResponse> ExecuteCommandInGuardAsync(ImapCommand command, CancellationToken cancel)
    {
        var response = await ExecuteCommandAsync(command, false, cancel).ConfigureAwait(false);
        response.ThrowIfResponseIsNegative();
        return response;
    }

    /// <summary>
    /// Returns folder list.
    /// </summary>
    async Task<List<FolderInfo>> XListAsync(FolderCommand? query, CancellationToken cancel)
    {
        var commandText = Command("XLIST", query);
        var response = await ExecuteCommandInGuardAsync(commandText, cancel).ConfigureAwait(false);
        var folders = new FolderListResponse(response, "XLIST").GetFolders();
        return folders;
    }

    #endregion Protected and Private
}
