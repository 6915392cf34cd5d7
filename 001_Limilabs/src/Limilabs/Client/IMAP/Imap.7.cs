using System;
using System.Collections.Generic;
using Limilabs.Client.Authentication;
using System.Threading.Tasks;
using Limilabs.Client;
using System.Threading;
using Limilabs.Tools;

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
        public async Task<List<FolderInfo>> ListFoldersAsync(__00_0_00_0 query, CancellationToken cancel = default)
        {
             List<FolderInfo> list;
            // XLIST is preferred over SPECIAL-USE when the server advertises both; the plain
            // listing is used only when neither is available.
            if (this.____0__0.___0(ImapExtension.XList))
            {
                list = await __0_____(query, cancel).ConfigureAwait(continueOnCapturedContext: false);
            }
            else
            {
                if (this.____0__0.___0(ImapExtension.SpecialUse))
                {
                    list = await __0____0(query, cancel).ConfigureAwait(continueOnCapturedContext: false);
                }
                else
                {
                    list = await ___00000(query, cancel).ConfigureAwait(continueOnCapturedContext: false);
                }
            }

            // When the query's __00 flag is set, every returned folder gets __0_ set, whichever
            // listing path produced the list.
            if (query.__00)
            {
                list.ForEach(delegate (FolderInfo x)
                {
                    x.__0_ = true;
                });
            }

            return list;
        }

        /// <summary>
        /// Returns structured information about top level folders.
        /// </summary>
        /// <returns>Top level folders contained in the mailbox.</returns>
        public async Task<List<FolderInfo>> ListTopLevelFoldersAsync(__00_0_00_0 query, CancellationToken cancel = default)
        {
            // A folder counts as top-level only when its Parent is null. FindAll returns a new
            // list, which may be empty.
            List<FolderInfo> list = (await __0___0_(query, cancel).ConfigureAwait(continueOnCapturedContext: false)).FindAll(delegate(FolderInfo x)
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
        public async Task<List<FolderInfo>> ListXListFoldersAsync(__00_0_00_0 query, CancellationToken cancel = default)
        {
            // This builds "LIST <query> RETURN (SPECIAL-USE)", with a space added before each
            // appended token.
            ImapCommand imapCommand = ___0___("LIST", query);
            imapCommand.__();
            imapCommand._0("RETURN");
            imapCommand.__();
            imapCommand._0("(SPECIAL-USE)");
            ImapResponse imapResponse = await ___0_0__(imapCommand, false, cancel).ConfigureAwait(continueOnCapturedContext: false);
            List<FolderInfo> result;
            // Only an Error status falls back to the plain listing. Any other status goes through
            // the check below before parsing.
            if (imapResponse.Status == ImapResponseStatus.Error)
            {
                result = await ___00000(query, cancel).ConfigureAwait(continueOnCapturedContext: false);
            }
            else
            {
                __0000_0___.__(imapResponse);
                result = new __000__000_(imapResponse)._0();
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
			ClientBase.__00_0(user, password);
			// The server's CRAM-MD5 challenge comes back in this response's Message. Its Tag
			// identifies the AUTHENTICATE command for the final reply.
			ImapResponse imapResponse = await ___0__0_("AUTHENTICATE CRAM-MD5", cancel).ConfigureAwait(continueOnCapturedContext: false);
			ImapResponse imapResponse2 = imapResponse;
			await __000(new __0_0_0_000(((ClientBase)this).__0___)._0(user, password, imapResponse2.Message), cancel).ConfigureAwait(continueOnCapturedContext: false);
			// The completion is read under the tag of the original AUTHENTICATE command, not a new
			// one.
			imapResponse = await ReceiveResponseAsync(imapResponse2.Tag, cancel).ConfigureAwait(continueOnCapturedContext: false);
			__0000_0___.__(imapResponse);
			await __00_0_0(imapResponse, cancel).ConfigureAwait(continueOnCapturedContext: false);
		}

        /// <summary>
        /// Authenticates login.
        /// The mechanism name must be specified in upper case. 
        /// The mechanism supports standard and Gmail OAuth 2.0 authentication only. 
        /// </summary>
        /// <param name="mechanism">Instance of standard, base64'ed OAuth 2.0 or Gmail OAuth 2.0 authentication mechanism.</param>
        public async Task LoginAsync(__0__00_0_0 mechanism, CancellationToken cancel = default(CancellationToken))
		{
			ImapResponse imapResponse2;
			// An initial response is sent only when the configuration permits it and the
			// mechanism's __0_ flag is set. Otherwise the exchange starts without one.
			if (!Configuration.AuthWithoutInitialResponse && mechanism.__0_)
			{
				imapResponse2 = await __000__0(mechanism, cancel).ConfigureAwait(continueOnCapturedContext: false);
				// A retry without an initial response happens only on Error or No, and only when
				// RetryAuthWithoutInitialResponse is enabled. Reset restarts the mechanism's
				// exchange before the second attempt.
				if ((imapResponse2.Status == ImapResponseStatus.Error || imapResponse2.Status == ImapResponseStatus.No) && Configuration.RetryAuthWithoutInitialResponse)
				{
					mechanism.Reset();
					imapResponse2 = await __000___(mechanism, cancel).ConfigureAwait(continueOnCapturedContext: false);
				}
			}
			else
			{
				imapResponse2 = await __000___(mechanism, cancel).ConfigureAwait(continueOnCapturedContext: false);
			}

            // Each server continuation is answered by the mechanism until a status other than
            // SendMoreData arrives. Every reply is read under the same tag.
            while (imapResponse2.Status == ImapResponseStatus.SendMoreData)
			{
				await __000(mechanism._0(imapResponse2.Message), cancel).ConfigureAwait(continueOnCapturedContext: false);
				imapResponse2 = await ReceiveResponseAsync(imapResponse2.Tag, cancel).ConfigureAwait(continueOnCapturedContext: false);
            }
			__0000_0___.__(imapResponse2);
			await __00_0_0(imapResponse2, cancel).ConfigureAwait(continueOnCapturedContext: false);
		}

		/// <summary>
		/// Authenticates login using integrated Windows authentication (SSPI).
		/// </summary>
		/// <param name="mechanism">SSPI mechanism to use.</param>
		/// <param name="credentials">Credentials to use; when null, the current user's credentials are used.</param>
		public async Task LoginAsync(SSPIMechanism mechanism, __0_0__0_0_? credentials = null, CancellationToken cancel = default(CancellationToken))
		{
			__0_0__0_00 provider = new __0_0__0_00();
			__0_0__00__ context = provider._0(mechanism, credentials);
			string text = provider.__0(mechanism);
			// The first SSPI token is produced from null input and base64-encoded. It serves as
			// the initial response, and also as the first reply if the retry path is taken.
			string text2 = Convert.ToBase64String(context._0(null));
			ImapResponse imapResponse2;
			if (!Configuration.AuthWithoutInitialResponse)
			{
				imapResponse2 = await __00_000(text, text2, cancel).ConfigureAwait(continueOnCapturedContext: false);
				if ((imapResponse2.Status == ImapResponseStatus.Error || imapResponse2.Status == ImapResponseStatus.No) && Configuration.RetryAuthWithoutInitialResponse)
				{
					imapResponse2 = await __00_00_(text, text2, cancel).ConfigureAwait(continueOnCapturedContext: false);
				}
			}
			else
			{
				imapResponse2 = await __00_00_(text, text2, cancel).ConfigureAwait(continueOnCapturedContext: false);
			}
			while (imapResponse2.Status == ImapResponseStatus.SendMoreData)
			{
				// Server challenges arrive base64-encoded. Each one is decoded, fed into the
				// security context, and the context's output is re-encoded for sending.
				byte[] sspiData = Convert.FromBase64String(imapResponse2.Message);
				await __000(Convert.ToBase64String(context._0(sspiData)), cancel).ConfigureAwait(continueOnCapturedContext: false);
				imapResponse2 = await ReceiveResponseAsync(imapResponse2.Tag, cancel).ConfigureAwait(continueOnCapturedContext: false);
			}
			__0000_0___.__(imapResponse2);
			await __00_0_0(imapResponse2, cancel).ConfigureAwait(continueOnCapturedContext: false);
		}

        public async Task LoginAsync(string method, string initialResponse, CancellationToken cancel = default(CancellationToken))
		{
			ImapResponse imapResponse2;
			if (!Configuration.AuthWithoutInitialResponse)
			{
				imapResponse2 = await __00_000(method, initialResponse, cancel).ConfigureAwait(continueOnCapturedContext: false);
				if ((imapResponse2.Status == ImapResponseStatus.Error || imapResponse2.Status == ImapResponseStatus.No) && Configuration.RetryAuthWithoutInitialResponse)
				{
					imapResponse2 = await __00_00_(method, initialResponse, cancel).ConfigureAwait(continueOnCapturedContext: false);
				}
			}
			else
			{
				imapResponse2 = await __00_00_(method, initialResponse, cancel).ConfigureAwait(continueOnCapturedContext: false);
			}
            while (imapResponse2.Status == ImapResponseStatus.SendMoreData)
			{
				// An empty challenge is replaced with "., " before being passed on. The initial
				// response is not sent again inside this loop.
				await __000(ClientBase.__0_0000_0_("", (imapResponse2.Message.Length > 0) ? imapResponse2.Message : "., "), cancel).ConfigureAwait(continueOnCapturedContext: false);
				imapResponse2 = await ReceiveResponseAsync(imapResponse2.Tag, cancel).ConfigureAwait(continueOnCapturedContext: false);
			}
			__0000_0___.__(imapResponse2);
			await __00_0_0(imapResponse2, cancel).ConfigureAwait(continueOnCapturedContext: false);
		}

        #endregion
    }
}
