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
            response = await WriteAsync(method, initialResponse, cancel).ConfigureAwait(false);
        }
        else
        {
            // method with base64 initialResponse
            response = await SendCommandWithInitialResponseAsync(method, initialResponse, cancel).ConfigureAwait(false);
            if (response.Status == ImapResponseStatus.SendMoreData)
            {
                response = await SendCommandAsync(initialResponse, cancel).ConfigureAwait(false);
            }
        }

        if ((response.Status == ImapResponseStatus.Error ||
             response.Status == ImapResponseStatus.Unknown) &&
            Configuration.RetryAuthWithoutInitialResponse)
        {
            // error, give it a try with another variant
            response = await WriteAsync(method, initialResponse, cancel).ConfigureAwait(false);
        }

        ImapResponseChecker.ThrowIfError(response);
        await StartTransferAfterSuccessfulLoginAsync(response, cancel).ConfigureAwait(false);
    }

    /// <summary>
    /// Log out and close the connection.
    /// </summary>
    /// <param name="throwException">If true, an exception is thrown if the operation fails.</param>
    /// <param name="cancel"></param>
    async Task CloseTaggedAsync(bool throwException, CancellationToken cancel)
    {
        using var guard = TakeCommandGuardToken();

        var command = GetCommand();
        command.Add("LOGOUT");

        await WriteAsync(command, cancel).ConfigureAwait(false);

        var response = CreateResponse(command.Tag);
        response.Completed = true;

        await ReadResponseAsync(response, cancel).ConfigureAwait(false);

        if (throwException)
        {
            ImapResponseChecker.ThrowIfError(response);
        }
    }

    #region Protected and Private

    async Task AddResponseAsync(ImapResponse response, CancellationToken cancel)
    {
        BeginProcessingResponse();

        try
        {
            await response.ProcessAsync(Connection, cancel).ConfigureAwait(false);
        }
        catch
        {
            State = ClientState.Faulted;
            throw;
        }

        EnqueueResponse(response);
    }

    /// <summary>
    /// Send command to the server. Following channels are available: telnet, ssl.
    /// </summary>
    /// <param name="command">Complete ImapCommand that will be sent to IMAP server.</param>
    /// <param name="throwException">If true, an exception is thrown if the operation fails.</param>
    /// <param name="cancel"></param>
    async Task<ImapResponse> ExecuteCommandAsync(ImapCommand command, bool throwException, CancellationToken cancel)
    {
        using var guard = TakeCommandGuardToken();

        await WriteAsync(command, cancel).ConfigureAwait(false);
        var response = await ReceiveResponseAsync(command.Tag, cancel).ConfigureAwait(false);

        if (throwException == true)
        {
            ImapResponseChecker.ThrowIfError(response);
        }

        return response;
    }

    /// <summary>
    /// Send command to the server. Following channels are available: telnet, ssl.
    /// </summary>
    /// <param name="command">Complete ImapCommand that will be sent to IMAP server.</param>
    /// <param name="cancel"></param>
    async Task<ImapResponse> ExecuteCommandInGuardAsync(ImapCommand command, CancellationToken cancel)
    {
        var response = await ExecuteCommandAsync(command, false, cancel).ConfigureAwait(false);
        ImapResponseChecker.ThrowIfFatal(response);
        return response;
    }

    /// <summary>
    /// Returns folder list.
    /// </summary>
    async Task<List<FolderInfo>> XListAsync(FolderQuery? query, CancellationToken cancel)
    {
        var commandText = BuildListCommand("XLIST", query);
        var response = await ExecuteCommandInGuardAsync(commandText, cancel).ConfigureAwait(false);
        var folders = new FolderListParser(response).Parse();
        return folders;
    }

    #endregion Protected and Private
}
