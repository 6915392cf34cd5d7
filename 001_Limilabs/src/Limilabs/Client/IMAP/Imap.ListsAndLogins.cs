using System;
using System.Collections.Generic;
using Limilabs.Client.Authentication;
using System.Threading.Tasks;
using Limilabs.Client;
using System.Threading;
using Limilabs.Client.SSPIAuth;

namespace Limilabs.Client.IMAP 
{
    /// <summary>
    /// IMAP: Methods.
    /// </summary>
    public partial class Imap : ClientBase
    {
        /// <summary>
        /// Returns structured information about folders contained in the mailbox.
        /// </summary>
        /// <returns>Folders contained in the mailbox.</returns>
        public async Task<List<FolderInfo>> ListFoldersAsync(FolderCommand query, CancellationToken cancel = default)
        {
             List<FolderInfo> list;
            // XLIST is preferred over SPECIAL-USE when the server advertises both; the plain
            // listing is used only when neither is available.
            if (this._capabilities.Supports(ImapExtension.XList))
            {
                list = await XListAsync(query, cancel).ConfigureAwait(continueOnCapturedContext: false);
            }
            else
            {
                if (this._capabilities.Supports(ImapExtension.SpecialUse))
                {
                    list = await ListXListFoldersAsync(query, cancel).ConfigureAwait(continueOnCapturedContext: false);
                }
                else
                {
                    list = await GetFoldersAsync(query, cancel).ConfigureAwait(continueOnCapturedContext: false);
                }
            }

            return list;
        }

        /// <summary>
        /// Returns structured information about top level folders.
        /// </summary>
        /// <returns>Top level folders contained in the mailbox.</returns>
        public async Task<List<FolderInfo>> ListTopLevelFoldersAsync(FolderCommand query, CancellationToken cancel = default)
        {
            // A folder counts as top-level only when its Parent is null. FindAll returns a new
            // list, which may be empty.
            List<FolderInfo> list = (await ListFoldersAsync(query, cancel).ConfigureAwait(continueOnCapturedContext: false)).FindAll(delegate(FolderInfo x)
            {
                return x.Parent == null;
            });
            return list;
        }

        /// <summary>
        /// Returns structured information about folders, including their special-use attributes.
        /// Falls back to a plain folder list when the server rejects the command.
        /// </summary>
        /// <returns>Folders contained in the mailbox.</returns>
        public async Task<List<FolderInfo>> ListXListFoldersAsync(FolderCommand query, CancellationToken cancel = default)
        {
            // This builds "LIST <query> RETURN (SPECIAL-USE)", with a space added before each
            // appended token.
            ImapCommand imapCommand = Command("LIST", query);
            imapCommand.AddSpace();
            imapCommand.Add("RETURN");
            imapCommand.AddSpace();
            imapCommand.Add("(SPECIAL-USE)");
            ImapResponse imapResponse = await ExecuteCommandAsync(imapCommand, false, cancel).ConfigureAwait(continueOnCapturedContext: false);
            List<FolderInfo> result;
            // Only an Error status falls back to the plain listing. Any other status goes through
            // the check below before parsing.
            if (imapResponse.Status == ImapResponseStatus.Error)
            {
                result = await GetFoldersAsync(query, cancel).ConfigureAwait(continueOnCapturedContext: false);
            }
            else
            {
                imapResponse.ThrowIfResponseIsNotPositive();
                result = new FolderListResponse(imapResponse).GetFolders();
            }
            return result;
        }

        #region  Advanced

        /// <summary>
        /// Logins to the specified IMAP server using CRAM-MD5 authentication.
        /// </summary>
        /// <param name="user">Username previously created on the server.</param>
        /// <param name="password">Password previously created on the server.</param>
        public async Task LoginCRAMAsync(string user, string password, CancellationToken cancel = default(CancellationToken))
		{
			CheckUserNameAndPasswordForNull(user, password);
			// The server's CRAM-MD5 challenge comes back in this response's Message. Its Tag
			// identifies the AUTHENTICATE command for the final reply.
			ImapResponse imapResponse = await SendContinuationCommandAsync("AUTHENTICATE CRAM-MD5", cancel).ConfigureAwait(continueOnCapturedContext: false);
			ImapResponse imapResponse2 = imapResponse;
			await SendResponseAsync(new CramMd5Authentication(Configuration.Encoding).GetAnswer(user, password, imapResponse2.Message), cancel).ConfigureAwait(continueOnCapturedContext: false);
			// The completion is read under the tag of the original AUTHENTICATE command, not a new
			// one.
			imapResponse = await ReceiveResponseAsync(imapResponse2.Tag, cancel).ConfigureAwait(continueOnCapturedContext: false);
			imapResponse.ThrowIfResponseIsNotPositive();
			await ReportServerCapabilitiesAsync(imapResponse, cancel).ConfigureAwait(continueOnCapturedContext: false);
		}

        /// <summary>
        /// Authenticates login.
        /// The mechanism name must be specified in upper case. 
        /// The mechanism supports standard and Gmail OAuth 2.0 authentication only. 
        /// </summary>
        /// <param name="mechanism">Instance of standard, base64'ed OAuth 2.0 or Gmail OAuth 2.0 authentication mechanism.</param>
        internal async Task LoginAsync(SaslMechanism mechanism, CancellationToken cancel = default(CancellationToken))
		{
			ImapResponse imapResponse2;
			// An initial response is sent only when the configuration permits it and the
			// mechanism supports one. Otherwise the exchange starts without one.
			if (!Configuration.AuthWithoutInitialResponse && mechanism.SupportsInitialResponse)
			{
				imapResponse2 = await AuthenticateWithInitialResponseAsync(mechanism, cancel).ConfigureAwait(continueOnCapturedContext: false);
				// A retry without an initial response happens only on Error or No, and only when
				// RetryAuthWithoutInitialResponse is enabled. Reset restarts the mechanism's
				// exchange before the second attempt.
				if ((imapResponse2.Status == ImapResponseStatus.Error || imapResponse2.Status == ImapResponseStatus.Negative) && Configuration.RetryAuthWithoutInitialResponse)
				{
					mechanism.Reset();
					imapResponse2 = await ExecuteCommandAsync(Command("AUTHENTICATE " + mechanism.Name), false, cancel).ConfigureAwait(continueOnCapturedContext: false);
				}
			}
			else
			{
				imapResponse2 = await ExecuteCommandAsync(Command("AUTHENTICATE " + mechanism.Name), false, cancel).ConfigureAwait(continueOnCapturedContext: false);
			}

            // Each server continuation is answered by the mechanism until a status other than
            // SendMoreData arrives. Every reply is read under the same tag.
            while (imapResponse2.Status == ImapResponseStatus.SendMoreData)
			{
				await SendResponseAsync(mechanism.GetResponse(imapResponse2.Message), cancel).ConfigureAwait(continueOnCapturedContext: false);
				imapResponse2 = await ReceiveResponseAsync(imapResponse2.Tag, cancel).ConfigureAwait(continueOnCapturedContext: false);
            }
			imapResponse2.ThrowIfResponseIsNotPositive();
			await ReportServerCapabilitiesAsync(imapResponse2, cancel).ConfigureAwait(continueOnCapturedContext: false);
		}

		/// <summary>
		/// Authenticates login using integrated Windows authentication (SSPI).
		/// </summary>
		/// <param name="mechanism">SSPI mechanism to use.</param>
		/// <param name="credentials">Credentials to use; when null, the current user's credentials are used.</param>
		public async Task LoginAsync(SSPIMechanism mechanism, ClientAuthenticationRequest? credentials = null, CancellationToken cancel = default(CancellationToken))
		{
			SspiContextFactory provider = new SspiContextFactory();
			SspiContext context = provider.Create(mechanism, credentials ?? new ClientAuthenticationRequest_Default(GetDefaultDomain()));
			string mechanismName = provider.GetMechanismName(mechanism);
			// The first SSPI token is produced from null input and base64-encoded. It serves as
			// the initial response, and also as the first reply if the retry path is taken.
			string initialResponse = Convert.ToBase64String(context.Continue(null));
			ImapResponse response;
			if (!Configuration.AuthWithoutInitialResponse)
			{
				response = await AuthenticateWithInitialResponseAsync(mechanismName, initialResponse, cancel).ConfigureAwait(continueOnCapturedContext: false);
				if ((response.Status == ImapResponseStatus.Error || response.Status == ImapResponseStatus.Negative) && Configuration.RetryAuthWithoutInitialResponse)
				{
					response = await AuthenticateWithoutInitialResponseAsync(mechanismName, initialResponse, cancel).ConfigureAwait(continueOnCapturedContext: false);
				}
			}
			else
			{
				response = await AuthenticateWithoutInitialResponseAsync(mechanismName, initialResponse, cancel).ConfigureAwait(continueOnCapturedContext: false);
			}
			while (response.Status == ImapResponseStatus.SendMoreData)
			{
				// Server challenges arrive base64-encoded. Each one is decoded, fed into the
				// security context, and the context's output is re-encoded for sending.
				byte[] sspiData = Convert.FromBase64String(response.Message);
				await SendResponseAsync(Convert.ToBase64String(context.Continue(sspiData)), cancel).ConfigureAwait(continueOnCapturedContext: false);
				response = await ReceiveResponseAsync(response.Tag, cancel).ConfigureAwait(continueOnCapturedContext: false);
			}
			response.ThrowIfResponseIsNotPositive();
			await ReportServerCapabilitiesAsync(response, cancel).ConfigureAwait(continueOnCapturedContext: false);
		}

        #endregion
    }
}
