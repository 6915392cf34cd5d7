using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Limilabs.Client.Authentication;
using Limilabs.Mail.Common;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// The client's state and the protocol steps that the other parts of Imap call: ports, the
    /// greeting, streams, tags, login exchanges, and the FETCH/STORE commands behind the message
    /// calls.
    /// </summary>
    public partial class Imap : ClientBase
    {
        public const int DefaultPort = 143;
        public const int DefaultSSLPort = 993;

        /// <summary>
        /// Form of a date in APPEND (date-time, RFC 3501 9) without its zone, which follows as
        /// InternalDateStringFormatTimeZone.
        /// </summary>
        internal const string InternalDateStringFormat = "dd-MMM-yyyy HH:mm:ss";
        internal const string InternalDateStringFormatTimeZone = " +0000";
        internal const string BeginFlagsDelimiter = "(";
        internal const string EndFlagsDelimiter = ")";

        /// <summary>Capabilities the server reported last.</summary>
        readonly CapabilityList _capabilities = new CapabilityList();
        /// <summary>Status of the selected folder; null when none is selected.</summary>
        FolderStatus? _currentFolder;
        /// <summary>How the server wants to be talked to (which search the message list starts with).</summary>
        ImapIdentity _identity = ImapIdentity.Default;
        /// <summary>Runs IDLE.</summary>
        readonly IdleCommand _idle;
        /// <summary>Number of the next command tag.</summary>
        ushort _tagNumber;
        /// <summary>Folder separator that ToFolder gives new folder names.</summary>
        char? _folderSeparator;
        TextReader _reader;
        TextWriter _writer;

        public Imap()
        {
            _idle = new IdleCommand(this);
        }

        public ImapConfiguration Configuration { get; } = new ImapConfiguration();

        /// <summary>
        /// How the client names itself to the server in ID (GetAndSetServerIDAsync).
        /// </summary>
        public IDInformation IDInformation { get; set; } = new IDInformation();

        /// <summary>
        /// How the server named itself in its reply to ID; null before GetAndSetServerIDAsync.
        /// </summary>
        public IDInformation ServerIDInformation { get; private set; }

        /// <summary>
        /// Status of the selected folder; null when none is selected.
        /// </summary>
        public FolderStatus? CurrentFolder => _currentFolder;

        /// <summary>
        /// Reads the greeting as soon as the connection stands, and the capabilities when the
        /// greeting doesn't list them.
        /// </summary>
        protected override void GetServerGreeting()
        {
            ResetStreams();
            ImapResponse greeting = ReceiveResponse("*");
            greeting.ThrowIfResponseIsNotPositive();
            State = ClientState.Connected;
            if (!_capabilities.WasReportedIn(greeting.Tag))
                SendCommand("CAPABILITY", false);
        }

        /// <summary>
        /// Builds the reader and writer again over the connection (after TLS or compression
        /// started).
        /// </summary>
        void ResetStreams()
        {
            _reader = new LiteralTextReader(ReadStream, Configuration.Encoding);
            _writer = Writer;
        }

        /// <summary>
        /// The command as it may be shown in an error: the arguments of a login are hidden.
        /// </summary>
        static string MaskCommand(string command)
        {
            if (command != null && (command.StartsWith("LOGIN ", StringComparison.OrdinalIgnoreCase)
                || command.StartsWith("AUTHENTICATE ", StringComparison.OrdinalIgnoreCase)))
                return command.Split(' ')[0] + " ***";
            return command;
        }

        #region Login

        async Task ClearTextLoginAsync(string user, string password, CancellationToken cancel)
        {
            CheckUserNameAndPasswordForNull(user, password);

            var command = Command("LOGIN ");
            command.Add(user.Wrap());
            command.Add(" ");
            command.Add(password.Wrap());
            ImapResponse response = await ExecuteCommandAsync(command, false, cancel);
            response.ThrowIfResponseIsNotPositive();
            await ReportServerCapabilitiesAsync(response, cancel);
        }

        /// <summary>
        /// Logs in with the given SASL data for the authorization identity <paramref name="user"/>
        /// alone: the connection's own identity acts for that user.
        /// </summary>
        Task ProxyAuthenticateAsync(string mechanism, string user, CancellationToken cancel)
        {
            Guard.NotEmpty(user, nameof(user));
            return SendCommand2Async("AUTHENTICATE " + mechanism,
                new LoginAuthentication(Configuration.Encoding).GetAnswer(user, string.Empty, string.Empty), cancel);
        }

        /// <summary>
        /// An AUTHENTICATE command with its first response: sent with the command, or after the
        /// server's empty challenge (Configuration.AuthWithoutInitialResponse, or again when the
        /// server refused the first way and RetryAuthWithoutInitialResponse is set).
        /// </summary>
        async Task SendCommand2Async(string command, string initialResponse, CancellationToken cancel)
        {
            ImapResponse response = null;
            if (!Configuration.AuthWithoutInitialResponse)
            {
                var withResponse = Command(command + " ");
                withResponse.Add(initialResponse);
                response = await ExecuteCommandAsync(withResponse, false, cancel);
                if (response.Status == ImapResponseStatus.Error && Configuration.RetryAuthWithoutInitialResponse)
                    response = null;
            }

            if (response == null)
            {
                response = await ExecuteCommandAsync(Command(command), false, cancel);
                if (response.Status == ImapResponseStatus.SendMoreData)
                {
                    await SendResponseAsync(initialResponse, cancel);
                    response = await ReceiveResponseAsync(response.Tag, cancel);
                }
            }

            response.ThrowIfResponseIsNotPositive();
            await ReportServerCapabilitiesAsync(response, cancel);
        }

        /// <summary>
        /// AUTHENTICATE that sends the first response after the server's empty challenge.
        /// </summary>
        async Task<ImapResponse> AuthenticateWithoutInitialResponseAsync(string method, string initialResponse, CancellationToken cancel)
        {
            var command = Command("AUTHENTICATE ");
            command.AddArgument(method);
            ImapResponse response = await ExecuteCommandAsync(command, false, cancel);
            if (response.Status != ImapResponseStatus.SendMoreData)
                return response;

            await SendResponseAsync(initialResponse ?? string.Empty, cancel);
            return await ReceiveResponseAsync(response.Tag, cancel);
        }

        /// <summary>
        /// Sends a command that the server must answer with a continuation ("+ challenge").
        /// </summary>
        async Task<ImapResponse> SendContinuationCommandAsync(string command, CancellationToken cancel)
        {
            ImapResponse response = await ExecuteCommandAsync(Command(command), false, cancel);
            if (response.Status != ImapResponseStatus.SendMoreData)
                throw response.Fail();
            return response;
        }

        /// <summary>
        /// Sends one line that answers a continuation.
        /// </summary>
        Task SendResponseAsync(string response, CancellationToken cancel)
        {
            cancel.ThrowIfCancellationRequested();
            base.Send(response);
            return Task.CompletedTask;
        }

        /// <summary>
        /// After a successful login: the client is logged in, and the capabilities are asked
        /// again when the reply didn't list them (they change with the login).
        /// </summary>
        async Task ReportServerCapabilitiesAsync(ImapResponse response, CancellationToken cancel)
        {
            State = ClientState.LoggedIn;
            if (!_capabilities.WasReportedIn(response.Tag))
                await SendCapabilityAsync(false, cancel);
        }

        #endregion

        #region Folders

        /// <summary>
        /// Throws unless a folder is selected.
        /// </summary>
        internal void EnsureFolderSelected()
        {
            CheckCurrentFolderIsSelected();
        }

        /// <summary>
        /// Throws unless the client has logged in.
        /// </summary>
        void EnsureLoggedIn()
        {
            if (State != ClientState.LoggedIn)
                throw new Exception(Messages.NotLoggedIn);
        }

        List<FolderInfo> ListFolders(FolderCommand subject)
        {
            return new FolderListResponse(ExecuteCommand(Command("LIST", subject))).GetFolders();
        }

        async Task<List<FolderInfo>> GetFoldersTreeAsync(FolderCommand subject, CancellationToken cancel)
        {
            var response = await ExecuteCommandAsync(Command("LIST", subject), true, cancel);
            return new FolderListResponse(response).GetFolders().FindAll(x => x.Parent == null);
        }

        #endregion

        #region Fetch and store

        /// <summary>
        /// Gmail's thread and message ids, when the server has its extensions.
        /// </summary>
        string GetExtraFetchItems()
        {
            return _capabilities.Supports(ImapExtension.XGMailExtensions1) ? " X-GM-THRID X-GM-MSGID" : string.Empty;
        }

        string GetMessageInfoFetchItems()
        {
            string items = "UID FLAGS ENVELOPE BODYSTRUCTURE INTERNALDATE RFC822.SIZE" + GetExtraFetchItems();
            return _capabilities.Supports(ImapExtension.XGMailExtensions1) ? items + " X-GM-LABELS" : items;
        }

        async Task<MessageInfoResponse> FetchMessageInfoByUidAsync(SequenceSet sequence, CancellationToken cancel)
        {
            return new MessageInfoResponse(await AssureOkAsync("UID FETCH {0} ({1})", sequence.ToImapString(), GetMessageInfoFetchItems(), cancel));
        }

        async Task<MessageInfoResponse> FetchMessageInfoByNumberAsync(SequenceSet sequence, CancellationToken cancel)
        {
            return new MessageInfoResponse(await AssureOkAsync("FETCH {0} ({1})", sequence.ToImapString(), GetMessageInfoFetchItems(), cancel));
        }

        async Task<FlagsResponse> FetchFlagsByUidAsync(SequenceSet sequence, CancellationToken cancel)
        {
            return new FlagsResponse(await AssureOkAsync("UID FETCH {0} (UID FLAGS)", sequence.ToImapString(), cancel));
        }

        async Task<FlagsResponse> FetchFlagsByNumberAsync(SequenceSet sequence, CancellationToken cancel)
        {
            return new FlagsResponse(await AssureOkAsync("FETCH {0} (UID FLAGS)", sequence.ToImapString(), cancel));
        }

        /// <summary>
        /// Adds the flag to the messages (+FLAGS, or +FLAGS.SILENT for no reply).
        /// </summary>
        Task<ImapResponse> StoreFlagByUidAsync(SequenceSet sequence, bool silent, Flag flag, CancellationToken cancel)
        {
            return AssureOkAsync("UID STORE {0} {1} ({2})", sequence.ToImapString(), silent ? "+FLAGS.SILENT" : "+FLAGS", flag.FullName, cancel);
        }

        Task<ImapResponse> StoreFlagByNumberAsync(SequenceSet sequence, bool silent, Flag flag, CancellationToken cancel)
        {
            return AssureOkAsync("STORE {0} {1} ({2})", sequence.ToImapString(), silent ? "+FLAGS.SILENT" : "+FLAGS", flag.FullName, cancel);
        }

        async Task<List<MessageFlags>> StoreFlagsByUidListAsync(List<long> uids, bool silent, Flag flag, CancellationToken cancel)
        {
            EnsureFolderSelected();
            Flag.EnsureValid(flag);

            if (uids.Count == 0)
                return new List<MessageFlags>();

            return new FlagsResponse(await StoreFlagByUidAsync(new SequenceSet(uids), silent, flag, cancel)).GetFlags();
        }

        #endregion
    }
}
