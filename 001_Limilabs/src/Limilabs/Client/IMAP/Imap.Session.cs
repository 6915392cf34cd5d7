using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Limilabs.Client.Authentication;
using Limilabs.Client.Authentication.Google;
using Limilabs.Client.SSPIAuth;
using Limilabs.Mail;
using Limilabs.Mail.Headers;

namespace Limilabs.Client.IMAP
{
    public partial class Imap : ClientBase
    {
        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException"/>
        internal List<FolderInfo> GetFolderList(FolderCommand subject)
        {
            var command = Command("", subject);
            command.Add(" ");
            command.Add("\"\"");
            command.Add(" ");
            command.Add("\"\"");

            var response = ExecuteCommand(command, throwException: false);

            if (response.Status == ImapResponseStatus.Error)
            {
                //Microsoft Exchange does not respond to "", "" but requires "", "*"
                return GetFolderListWithStarParameter(subject);
            }

            response.ThrowIfResponseIsNotPositive();
            return new FolderListResponse(response).GetFolders();
        }

        List<FolderInfo> GetFolderListWithLSUB(FolderCommand subject)
        {
            return new ListResponseWithLSUB(ExecuteCommand(Command("", subject))).GetFolders();
        }

        List<FolderInfo> GetFolderListWithStarParameter(FolderCommand subject)
        {
            return new FolderListResponse(ExecuteCommand(Command("", subject))).GetFolders();
        }

        public void CreateFolder(string folder)
        {
            SendCommandWithFolder("CREATE", ToFolder(folder));
        }

        /// <summary>
        /// Deletes folder.
        /// </summary>
        /// <exception cref="ImapResponseException"/>
        public void DeleteFolder(FolderInfo folder)
        {
            SendCommandWithFolder("DELETE", folder);
        }

        /// <summary>
        /// Deletes folder.
        /// </summary>
        /// <exception cref="ImapResponseException"/>
        public void DeleteFolder(string folder)
        {
            DeleteFolder(ToFolder(folder));
        }

        public void RenameFolder(FolderInfo existingFolder, string newFolder)
        {
            Guard.NotNull(existingFolder, "existingFolder");
            Guard.NotNull(newFolder, "newFolder");

            var command = Command("RENAME");
            command.Add(" ");
            command.Add(existingFolder);
            command.Add(" ");
            command.Add(ToFolder(newFolder));
            ExecuteCommand(command);
        }

        public void RenameFolder(string existingFolder, string newFolder)
        {
            Guard.NotNull(existingFolder, "existingFolder");

            RenameFolder(ToFolder(existingFolder), newFolder);
        }

        List<FolderInfo> GetFolderListTree(FolderCommand subject)
        {
            return ListFolders(subject).FindAll(x => x.Parent == null);
        }

        /// <summary>
        /// Gets the folders tree.
        /// </summary>
        /// <param name="subFolders">The sub folders.</param>
        /// <returns>Returns folders tree within the context of current namespace.</returns>
        /// <exception cref="ImapResponseException">Thrown when IMAP server can not list folders.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public List<FolderInfo> GetFoldersTree(SubFolders subFolders)
        {
            return GetFolderListTree(FolderCommand.SubFoldersOf(subFolders));
        }

        /// <summary>
        /// Gets the folders tree.
        /// </summary>
        /// <param name="parent">The parent folder.</param>
        /// <param name="subFolders">The sub folders.</param>
        /// <returns>Returns IMAP server folders tree.</returns>
        /// <exception cref="ImapResponseException">Thrown when IMAP server can not list folders.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public List<FolderInfo> GetFoldersTree(FolderInfo parent, SubFolders subFolders)
        {
            Guard.NotNull(parent, "parent");

            return GetFolderListTree(FolderCommand.SubFoldersOf(parent, subFolders));
        }

        /// <summary>
        /// Gets the folders tree.
        /// </summary>
        /// <param name="parent">The parent folder.</param>
        /// <param name="subFolders">The sub folders.</param>
        /// <returns> Returns IMAP server folders tree.</returns>
        /// <exception cref="ImapResponseException">Thrown when IMAP server can not list folders.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public List<FolderInfo> GetFoldersTree(string parent, SubFolders subFolders)
        {
            return GetFoldersTree(ToFolder(parent), subFolders);
        }

        FolderInfo? GetOneFolder(string name)
        {
            return GetOneFolder(ToFolder(name));
        }

        FolderInfo? GetOneFolder(FolderInfo folder)
        {
            var list = ListFolders(FolderCommand.Single(folder));
            if (list.Count == 0)
                return null;

            return list[0];
        }

        /// <summary>
        /// <para>Recursively delete folder.</para> 
        ///     This method first delete all sub folders of a given folder tree,
        ///     then it deletes a top folder.
        /// <para>After executing this method you may have to re-synchronise your client.</para>
        /// </summary>
        /// <param name="folder">The folder to delete.</param>
        /// <exception cref="ImapResponseException">Thrown when server fail to remove a folder.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public void DeleteFolderRecursively(string folder)
        {
            Guard.NotNull(folder, "folder");

            FolderInfo? parent = GetOneFolder(folder);
            if (parent == null)
                throw new Exception("Folder '" + folder + "' does not exist.");

            DeleteFolderRecursively(parent);
        }

        /// <summary>
        /// <para>Recursively delete folder.</para>
        ///     This method first delete all sub folders of a given folder tree, 
        ///     then it deletes a top folder.
        /// <para>After executing this method you may have to resynchronise your client.</para>
        /// </summary>
        /// <param name="folder">The folder to delete.</param>
        /// <exception cref="ImapResponseException">Thrown when server fail to remove a folder.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public void DeleteFolderRecursively(FolderInfo folder)
        {
            Guard.NotNull(folder, "folder");

            IList<FolderInfo> collection;
            if (folder.HasNoChildren)
            {
                collection = folder.SubFolders;
            }
            else
            {
                collection = GetFoldersTree(folder, SubFolders.All);
            }

            foreach (var subfolder in collection)
                DeleteFolderRecursively(subfolder);

            if (folder.CanSelect)
                DeleteFolder(folder);
        }

        internal char? GetDirectorySeparator()
        {
            var parent = GetFolderListWithStarParameter(FolderCommand.Empty());

            if (parent.Count == 0)
                return null;

            return parent[0].SeparatorCharacter;
        }

        /// <summary>
        /// Converts string to a folder suitable as 'folder' parameter.
        /// </summary>
        /// <param name="ambiguousFolder">Ambiguous folder, for example 'inbox/folder'</param>
        /// <returns>Converted folder.</returns>
        FolderInfo ToFolder(string ambiguousFolder)
        {
            Guard.NotNull(ambiguousFolder, "ambiguousFolder");
            if (_folderSeparator == null && State == ClientState.LoggedIn)
                _folderSeparator = GetFolderSeparatorCharacter(default).GetAwaiter().GetResult();
            return new FolderInfo(ambiguousFolder, _folderSeparator);
        }

        ImapResponse SendCommandWithFolder(string command, FolderInfo folder)
        {
            return new CommandWithFolderSender(this).Send(command, folder);
        }

        /// <summary>
        /// Uploads a RFC 2822 compliant <see langword="eml"/> message to given folder with flags and date.
        /// </summary>
        /// <param name="folder">The folder for upload.</param>
        /// <param name="eml">The RFC 2822 message to be uploaded."/></param>
        /// <returns>May return UIDPLUS UID if supported by server.</returns>
        /// <exception cref="ImapResponseException">Thrown when folder can not be found or server can not process the message.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public long? UploadMessage(string folder, byte[] eml, UploadMessageInfo? messageInfo)
        {
            return UploadMessage(ToFolder(folder), eml, messageInfo);
        }

        /// <summary>
        /// Uploads a <see cref="IMail"/> (usually RFC 2822) message to given folder with no flags and no date.
        /// </summary>
        /// <param name="folder">The folder for upload.</param>
        /// <param name="email">The IMail to be uploaded.</param>
        /// <returns>May return UIDPLUS UID if supported by server.</returns>
        /// <exception cref="ImapResponseException">Thrown when folder can not be found or server can not process the message.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public long? UploadMessage(string folder, IMail email)
        {
            return UploadMessage(ToFolder(folder), email);
        }

        /// <summary>
        /// Uploads a RFC 2822 compliant <see langword="eml"/> message to given folder with no flags and no date.
        /// The byte[] will be send "as is" to the IMAP server, without changes.
        /// </summary>
        /// <param name="folder">The folder for upload.</param>
        /// <param name="eml">The eml message to be uploaded.</param>
        /// <returns>May return UIDPLUS UID if supported by server.</returns>
        /// <exception cref="ImapResponseException">Thrown when folder can not be found or server can not process the message.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public long? UploadMessage(string folder, byte[] eml)
        {
            return UploadMessage(ToFolder(folder), eml);
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException"/>
        public long? UploadMessage(string folder, IMail email, UploadMessageInfo? messageInfo)
        {
            return UploadMessage(ToFolder(folder), email, messageInfo);
        }

        /// <summary>
        /// Uploads a <see cref="IMail"/> (usually RFC 2822) message to given folder with no flags and no date.
        /// </summary>
        /// <param name="folder">The folder for upload.</param>
        /// <param name="email">The IMail to be uploaded.</param>
        /// <returns>May return UIDPLUS UID if supported by server.</returns>
        /// <exception cref="ImapResponseException">Thrown when folder can not be found or server can not process the message.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public long? UploadMessage(FolderInfo folder, IMail email)
        {
            return UploadMessage(folder, email, UploadMessageInfo.Empty());
        }

        /// <summary>
        /// Uploads a RFC 2822 compliant <see langword="eml"/> message to given folder with no flags and no date.
        /// The byte[] will be send "as is" to the IMAP server, without changes.
        /// </summary>
        /// <param name="folder">The folder for upload.</param>
        /// <param name="eml">The eml message to be uploaded.</param>
        /// <returns>May return UIDPLUS UID if supported by server.</returns>
        /// <exception cref="ImapResponseException">Thrown when folder can not be found or server can not process the message.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public long? UploadMessage(FolderInfo folder, byte[] eml)
        {
            Guard.NotNull(folder, nameof(folder));
            Guard.NotNull(eml, nameof(eml));

            return UploadMessage(folder, eml, UploadMessageInfo.Empty());
        }

        /// <summary>
        /// Uploads a <see cref="IMail"/> (usually RFC 2822) message to given folder with flags and date.
        /// </summary>
        /// <param name="folder">The folder for upload.</param>
        /// <param name="email">The IMail to be uploaded.</param>
        /// <param name="messageInfo">Message flags and/or date.</param>
        /// <returns>May return UIDPLUS UID if supported by server.</returns>
        /// <exception cref="ImapResponseException">Thrown when folder can not be found or server can not process the message.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public long? UploadMessage(FolderInfo folder, IMail email, UploadMessageInfo? messageInfo)
        {
            Guard.NotNull(email, nameof(email));

            return UploadMessage(folder, Encoding.UTF8.GetBytes(email.RenderEml()), messageInfo);
        }

        /// <summary>
        /// Uploads RFC 2822 message to given folder with flags and date.
        /// The byte[] will be send "as is" to the IMAP server, without changes.
        /// </summary>
        /// <param name="folder">The folder for upload.</param>
        /// <param name="eml">RFC 2822 message to upload. Eml file will be uploaded as it is, without modyfications.</param>
        /// <param name="messageInfo">Message flags and/or date.</param>
        /// <returns>May return UIDPLUS UID if supported by server.</returns>
        /// <exception cref="ImapResponseException">Thrown when folder can not be found or server can not process the message.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        /// <seealso href="https://tools.ietf.org/html/rfc2060#section-6.3.11">UID extension </seealso>
        /// <seealso href="https://tools.ietf.org/html/rfc4315#section-3">UIDPLUS extension</seealso>
        public long? UploadMessage(FolderInfo folder, byte[] eml, UploadMessageInfo? messageInfo)
        {
            return new MessageUploader(this).Upload(folder, eml, messageInfo);
        }

        /// <summary>
        /// Uploads a <see cref="IMail"/> (usually RFC 2822) message to current folder with no flags and no date.
        /// </summary>
        /// <param name="email">The IMail to be uploaded.</param>
        /// <returns>May return UIDPLUS UID if supported by server.</returns>
        /// <exception cref="ImapResponseException">Thrown when folder can not be found or server can not process the message.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public long? UploadMessage(IMail email)
        {
            CheckCurrentFolderIsSelected();
            return UploadMessage(CurrentFolder.Folder, email);
        }

        /// <summary>
        /// Uploads a RFC 2822 compliant <see langword="eml"/> message to current folder with no flags and no date.
        /// The byte[] will be send "as is" to the IMAP server, without changes.
        /// </summary>
        /// <param name="eml">The eml message to be uploaded.</param>
        /// <returns>May return UIDPLUS UID if supported by server.</returns>
        /// <exception cref="ImapResponseException">Thrown when folder can not be found or server can not process the message.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public long? UploadMessage(byte[] eml)
        {
            CheckCurrentFolderIsSelected();
            return UploadMessage(CurrentFolder.Folder, eml);
        }

        /// <summary>
        /// Uploads a <see cref="IMail"/> (usually RFC 2822) message to current folder with flags and date.
        /// </summary>
        /// <param name="email">The IMail to be uploaded.</param>
        /// <param name="messageInfo">Message flags and/or date.</param>
        /// <returns>May return UIDPLUS UID if supported by server.</returns>
        /// <exception cref="ImapResponseException">Thrown when folder can not be found or server can not process the message.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public long? UploadMessage(IMail email, UploadMessageInfo messageInfo)
        {
            CheckCurrentFolderIsSelected();
            return UploadMessage(CurrentFolder.Folder, email, messageInfo);
        }

        /// <summary>
        /// Uploads RFC 2822 compliant <see langword="eml"/> message to current folder with flags and date.
        /// The byte[] will be send "as is" to the IMAP server, without changes.
        /// </summary>
        /// <param name="eml">The eml message to be uploaded.</param>
        /// <param name="messageInfo">Message flags and/or date.</param>
        /// <returns>May return UIDPLUS UID if supported by server.</returns>
        /// <exception cref="ImapResponseException">Thrown when folder can not be found or server can not process the message.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public long? UploadMessage(byte[] eml, UploadMessageInfo messageInfo)
        {
            CheckCurrentFolderIsSelected();
            return UploadMessage(CurrentFolder.Folder, eml, messageInfo);
        }

        /// <summary>
        /// Waits for changes to happen in the current folder.
        /// It's blocking method.
        /// </summary>
        /// <returns>
        /// Returns FolderStatus when some events occured. May be just
        /// FolderStatus with no events on timeout.    
        /// </returns>
        /// <exception cref="PainfulIdleException">Thrown when IMAP server or proxy drops IDLE connection.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public FolderStatus Idle()
        {
            return Idle(TimeSpan.FromMinutes(10));
        }

        /// <summary>
        /// Waits for changes in the current folder.
        /// It's blocking method.
        /// </summary>
        /// <returns>
        /// Returns FolderStatus when some events occured. May be just
        /// FolderStatus with no events on timeout.    
        /// </returns>
        /// <exception cref="PainfulIdleException">Thrown when IMAP server or proxy drops IDLE connection.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public FolderStatus Idle(TimeSpan timeout)
        {
            CheckCurrentFolderIsSelected();
            _idle.Idle(timeout);
            return _currentFolder!;
        }

        /// <summary>
        /// Stop IDLE method after it's current iteration. 
        /// </summary>
        public void StopIdle()
        {
            _idle.Stop();
        }

        internal ImapResponse SendFormattedCommand(string format, params object[] args)
        {
            return SendCommand(string.Format(format, args), true);
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public ImapResponse SendCommand(string command)
        {
            return SendCommand(command, true);
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public ImapResponse SendCommand(string command, bool throwException)
        {
            var icommand = Command();
            icommand.Add(command);
            return ExecuteCommand(icommand, throwException);
        }

        internal ImapResponse Send(string command)
        {
            return Send(Command(command));
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException"/>
        internal ImapResponse Send(ImapCommand command)
        {
            var response = ExecuteCommand(command, throwException: false);
            response.ThrowIfResponseIsNegative();
            return response;
        }

        internal string GetTag()
        {
            if (_tagNumber == ushort.MaxValue)
                _tagNumber = 0;

            return $"{InstanceId}{_tagNumber++:0000}";
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when packet exchange between proxy and mail server fails.</exception>
        public ImapResponse ReceiveResponse(string tag)
        {
            var response = ReceiveResponseNow(tag);
            OnReceivedResponse(response);

            return response;
        }

        internal ImapResponse ReceiveResponseNow(string tag)
        {
            return new ImapResponse(_reader, tag)
            {
                Encoding = Configuration.Encoding
            };
        }

        internal void OnReceivedResponse(ImapResponse response)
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

        void ReportStatusChanges(ImapResponse response)
        {
            if (_currentFolder != null)
            {
                var untaggedHandler = new OnUntaggedHandler(response);

                _currentFolder.Merge(untaggedHandler.Handle());
            }

            new CapabilityResponseHandler(response).Apply(_capabilities);
        }

        internal ImapCommand Command()
        {
            return new ImapCommand
            {
                Configuration = Configuration,
                Tag = GetTag(),
                Reader = _reader
            };
        }

        internal ImapCommand Command(string command)
        {
            var imapCommand = Command();
            imapCommand.Add(command);
            return imapCommand;
        }

        internal ImapCommand Command(string command, FolderCommand subject)
        {
            var mailbox = Command();
            new ImapCommandPart(command, subject).Render(mailbox);
            return mailbox;
        }

        /// <exception cref="ImapResponseException">Thrown when server returns bad tag.</exception>
        /// <exception cref="ProxyException">Thrown when packet exchange between proxy and mail server fails.</exception>
        internal ImapResponse ExecuteCommand(ImapCommand command)
        {
            return ExecuteCommand(command, throwException: true);
        }

        internal ImapResponse ExecuteCommand(ImapCommand command, bool throwException)
        {
            using (BeRobust())
            {
                Write(command);
                var response = ReceiveResponse(command.Tag);

                if (throwException)
                    response.ThrowIfResponseIsNotPositive();

                return response;
            }
        }

        void Write(ImapCommand command)
        {
            new CommandWriter(this).Write(command);
        }

        /// <summary>
        /// Imap close
        /// <para>Closes current connection.</para>
        /// <para>When logged in it will use LOGOUT command.</para>
        /// </summary>
        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when packet exchange between proxy and mail server fails.</exception>
        public void Close()
        {
            Close(throwException: true);
        }

        public void Close(bool throwException)
        {
            try
            {
                if (State == ClientState.LoggedIn)
                    Logout(throwException);
            }
            catch
            {
                if (throwException)
                    throw;
            }
            finally
            {
                Dispose();
            }
        }

        void Logout(bool throwIfResponseIsNotPositive)
        {
            using (BeRobust())
            {
                var command = Command();
                command.Add("LOGOUT");

                Write(command);

                var final = ReceiveResponseNow(command.Tag);
                final.IsImplicitLogout = true;

                OnReceivedResponse(final);

                if (throwIfResponseIsNotPositive)
                    final.ThrowIfResponseIsNotPositive();
            }
        }

        internal void CheckCurrentFolderIsSelected()
        {
            if (_currentFolder == null)
                throw new Exception(Messages.NoCurrentFolder);
        }

        public void Noop()
        {
            SendCommand("NOOP", throwException: true);
        }

        public void Compress()
        {
            SendFormattedCommand("COMPRESS", new BasicConstant("DEFLATE").Name);
            base.EnableCompression();
            ResetStreams();
        }

        #region Async

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException"/>
        public Task ConnectAsync(string host, CancellationToken cancel = default)
        {
            return ConnectAsync(host, DefaultPort, false, cancel);
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException"/>
        public Task ConnectSSLAsync(string host, CancellationToken cancel = default)
        {
            return ConnectAsync(host, DefaultSSLPort, true, cancel);
        }

        /// <exception cref="ImapResponseException"/>
        public async Task<List<string>> CapabilityAsync(CancellationToken cancel = default)
        {
            await SendCapabilityAsync(true, cancel);
            return _capabilities.GetRawCapabilities();
        }

        Task SendCapabilityAsync(bool throwException, CancellationToken cancel = default)
        {
            return SendCommandAsync("CAPABILITY", throwException, cancel);
        }

        public async Task StartTLSAsync(CancellationToken cancel = default)
        {
            //B260 STARTTLS
            //B260 OK Begin TLS negotiation now
            ImapResponse response = await SendCommandAsync("STARTTLS", cancel);
            await DoSslHandshakeAsync(cancel);
            ResetStreams();

            if (!_capabilities.WasReportedIn(response.Tag))
                await SendCapabilityAsync(false, cancel);
        }

        public Task ProxyAuthAsync(string user, CancellationToken cancel = default)
        {
            return ProxyAuthenticateAsync("PLAIN", user, cancel);
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when packet exchange between proxy and mail server fails.</exception>
        public async Task UseBestLoginAsync(string user, string password, CancellationToken cancel = default)
        {
            if (!IsEncrypted && _capabilities.SupportsStartTls())
                await StartTLSAsync(cancel);

            switch (_capabilities.GetPreferredAuthType())
            {
                case ImapSslAuthType.None:
                case ImapSslAuthType.Login:
                    await ClearTextLoginAsync(user, password, cancel);
                    break;

                case ImapSslAuthType.Plain:
                    await LoginPLAINAsync(user, password, cancel);
                    break;

                case ImapSslAuthType.CramMD5:
                    await LoginCRAMAsync(user, password, cancel);
                    break;

                case ImapSslAuthType.DigestMD5:
                    await LoginDIGESTAsync(user, password, cancel);
                    break;

                case ImapSslAuthType.NTLM:
                    await LoginSSPIAsync(SSPIMechanism.NTLM, user, password, cancel);
                    break;

                case ImapSslAuthType.GssApi:
                    await LoginSSPIAsync(SSPIMechanism.Negotiate, user, password, cancel);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <exception cref="ImapResponseException">Thrown when imap server rejects credentials.</exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public Task LoginAsync(string user, string password, CancellationToken cancel = default)
        {
            if (_capabilities.IsLoginDisabled())
                return UseBestLoginAsync(user, password, cancel);

            return ClearTextLoginAsync(user, password, cancel);
        }

        /// <param name="user">User login.</param>
        /// <param name="password">User password.</param>
        /// <exception cref="ImapResponseException">
        ///  - Thrown when IMAP server reports authentication faliure.
        ///  - Thrown when server is unable to encode the message using provided credentials.
        /// </exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public Task LoginPLAINAsync(string user, string password, CancellationToken cancel = default)
        {
            return LoginPLAINAsync("", user, password, cancel);
        }

        /// <param name="user">User login.</param>
        /// <param name="adminUser">Admin login.</param>
        /// <param name="adminPassword">Admin password.</param>
        /// <exception cref="ImapResponseException">
        ///  - Thrown when IMAP server reports authentication faliure.
        ///  - Thrown when server is unable to encode the message using provided credentials.
        /// </exception>
        /// <exception cref="ProxyException">Thrown when there are proxy server connection problems.</exception>
        public async Task LoginPLAINAsync(string user, string adminUser, string adminPassword, CancellationToken cancel = default)
        {
            CheckUserNameAndPasswordForNull(adminUser, adminPassword);

            //#rfc4959
            await SendCommand2Async("AUTHENTICATE PLAIN", new LoginAuthentication(Encoding.UTF8).GetAnswer(user, adminUser, adminPassword), cancel);
        }

        public Task LoginDIGESTAsync(
            string user,
            string password,
            CancellationToken cancel = default)
        {
            return LoginDIGESTAsync(user, password, null, cancel);
        }

        public async Task LoginDIGESTAsync(
            string user,
            string password,
            string? uri,
            CancellationToken cancel = default)
        {
            CheckUserNameAndPasswordForNull(user, password);

            ImapResponse challenge = await SendContinuationCommandAsync("AUTHENTICATE DIGEST-MD5", cancel);
            string response = new DigestMD5Login(user, password, "imap", challenge.Message).Prepare();
            await SendResponseAsync(response, cancel);

            var step2Response = await ReceiveResponseAsync(challenge.Tag, cancel);
            step2Response.ThrowIfResponseIsNegative();
            await SendResponseAsync("", cancel);
            ImapResponse ok = await ReceiveResponseAsync(challenge.Tag, cancel);

            ok.ThrowIfResponseIsNotPositive();
            await ReportServerCapabilitiesAsync(ok, cancel);
        }

        /// <exception cref="ImapResponseException">
        /// - Thrown when NTLM (Negotiate) authentication fails.
        /// </exception>
        public Task LoginSSPIAsync(CancellationToken cancel = default)
        {
            return LoginSSPIAsync(SSPIMechanism.Negotiate, cancel);
        }

        /// <exception cref="ImapResponseException">
        /// - Thrown when NTLM or Negotiate authentication fails.
        /// </exception>
        public Task LoginSSPIAsync(SSPIMechanism mechanism, CancellationToken cancel = default)
        {
            return LoginAsync(mechanism, new ClientAuthenticationRequest_Default(GetDefaultDomain()), cancel);
        }

        /// <exception cref="ImapResponseException">
        /// - Thrown when NTLM or Negotiate authentication fails.
        /// </exception>
        public Task LoginSSPIAsync(SSPIMechanism mechanism, string target, CancellationToken cancel = default)
        {
            Guard.NotEmpty(target, nameof(target));
            return LoginAsync(mechanism, new ClientAuthenticationRequest_Default(target), cancel);
        }

        /// <exception cref="ImapResponseException">
        /// - Thrown when NTLM or Negotiate authentication fails.
        /// </exception>
        public Task LoginSSPIAsync(SSPIMechanism mechanism, string userWithDomain, string password, CancellationToken cancel = default)
        {
            CheckUserNameAndPasswordForNull(userWithDomain, password);
            return LoginAsync(mechanism,
                                  new ClientAuthenticationRequest_Credentials(userWithDomain, password,
                                                              GetDefaultDomain()), cancel);
        }

        /// <exception cref="ImapResponseException">
        /// - Thrown when NTLM or Negotiate authentication fails.
        /// </exception>
        public Task LoginSSPIAsync(
            SSPIMechanism mechanism,
            string userWithDomain,
            string password,
            string target,
            CancellationToken cancel = default)
        {
            CheckUserNameAndPasswordForNull(userWithDomain, password);
            Guard.NotEmpty(target, nameof(target));
            return LoginAsync(mechanism,
                                  new ClientAuthenticationRequest_Credentials(userWithDomain, password, target), cancel);
        }

        /// <summary>
        /// Login using OAUTH token.
        /// </summary>
        public Task LoginOAUTHAsync(string key, CancellationToken cancel = default)
        {
            Guard.NotNull(key, nameof(key));

            return SendCommand2Async("AUTHENTICATE XOAUTH",
                                     Convert.ToBase64String(Encoding.UTF8.GetBytes(key)), cancel);
        }

        /// <exception cref="ImapResponseException">
        /// - Thrown when OAuth server returns error.
        /// - Thrown when IMAP server returns error.
        /// </exception>
        public async Task LoginOAUTH2Async(string user, string accessToken, CancellationToken cancel = default)
        {
            Guard.NotEmpty(user, nameof(user));
            Guard.NotNull(accessToken, nameof(accessToken));

            string message = new XOAuth2(user, accessToken).Render();

            ImapResponse initial;
            if (Configuration.AuthWithoutInitialResponse)
            {
                initial = await AuthenticateWithoutInitialResponseAsync("XOAUTH2", message, cancel);
            }
            else
            {
                initial = await AuthenticateWithInitialResponseAsync("XOAUTH2", message, cancel);
            }

            switch (initial.Status)
            {
                case ImapResponseStatus.Positive:
                    await ReportServerCapabilitiesAsync(initial, cancel);
                    break;
                case ImapResponseStatus.SendMoreData:
                    // https://developers.google.com/gmail/imap_xoauth#how_xoauth_fails
                    string jsonError = Encoding.UTF8.GetString(Convert.FromBase64String(initial.Message));
                    await SendResponseAsync("", cancel);

                    throw new ImapResponseException(await ReceiveResponseAsync(initial.Tag, cancel),
                                                    new ServerException(jsonError));
                default:
                    throw initial.Fail();
            }
        }

        Task<ImapResponse> AuthenticateWithInitialResponseAsync(
            SaslMechanism mechanism,
            CancellationToken cancel = default)
        {
            var command = Command();
            command.Add("AUTHENTICATE");
            command.Add(" ");
            command.AddArgument(mechanism.Name);
            command.Add(" ");
            command.AddArgument(mechanism.GetResponse(null));
            return ExecuteCommandAsync(command, false, cancel);
        }

        Task<ImapResponse> AuthenticateWithInitialResponseAsync(
            string method,
            string? initialResponse,
            CancellationToken cancel = default)
        {
            var command = Command();
            command.Add("AUTHENTICATE");
            command.Add(" ");
            command.AddArgument(method);
            command.Add(" ");
            command.AddArgument(initialResponse);
            return ExecuteCommandAsync(command, false, cancel);
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when packet exchange between proxy and mail server fails.</exception>
        public async Task<List<Quota>> GetQuotaRootAsync(FolderInfo folder, CancellationToken cancel = default)
        {
            return new QuotaResponse(await ExecuteFolderCommandAsync("GETQUOTAROOT", folder, cancel)).GetQuotas();
        }

        public Task<List<Quota>> GetQuotaRootAsync(string folder, CancellationToken cancel = default)
        {
            return GetQuotaRootAsync(ToFolder(folder), cancel);
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when packet exchange between proxy and mail server fails.</exception>
        public async Task<Quota> GetQuotaAsync(string name, CancellationToken cancel = default)
        {
            Guard.NotNull(name, "name");
            ImapCommand command = Command("GETQUOTA");
            command.Add(" ");
            command.AddArgument(name);
            ImapResponse response = await ExecuteCommandAsync(command, true, cancel);
            return new QuotaResponse(response).GetQuota();
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when packet exchange between proxy and mail server fails.</exception>
        public Task<FolderStatus> SelectInboxAsync(CancellationToken cancel = default)
        {
            return SelectAsync(FolderInfo.Inbox, cancel);
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when packet exchange between proxy and mail server fails.</exception>
        public Task<FolderStatus> SelectAsync(string folder, CancellationToken cancel = default)
        {
            return SelectAsync(ToFolder(folder), cancel);
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when packet exchange between proxy and mail server fails.</exception>
        public async Task<FolderStatus> SelectAsync(FolderInfo folder, CancellationToken cancel = default)
        {
            Guard.NotNull(folder, nameof(folder));
            var previous = _currentFolder;
            try
            {
                _currentFolder = new FolderStatus(folder);
                await ExecuteFolderCommandAsync("SELECT", folder, cancel);
                return _currentFolder;
            }
            catch
            {
                // SELECT command failed, change to previous folder
                _currentFolder = previous;
                throw;
            }
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when packet exchange between proxy and mail server fails.</exception>
        public Task<FolderStatus> ExamineInboxAsync(CancellationToken cancel = default)
        {
            return ExamineAsync(FolderInfo.Inbox, cancel);
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when packet exchange between proxy and mail server fails.</exception>
        public Task<FolderStatus> ExamineAsync(string folder, CancellationToken cancel = default)
        {
            return ExamineAsync(ToFolder(folder), cancel);
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when packet exchange between proxy and mail server fails.</exception>
        public async Task<FolderStatus> ExamineAsync(FolderInfo folder, CancellationToken cancel = default)
        {
            Guard.NotNull(folder, nameof(folder));
            var previous = _currentFolder;
            try
            {
                _currentFolder = new FolderStatus(folder);
                await ExecuteFolderCommandAsync("EXAMINE", folder, cancel);
                return _currentFolder;
            }
            catch
            {
                // EXAMINE command failed, change to previous folder
                _currentFolder = previous;
                throw;
            }
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when packet exchange between proxy and mail server fails.</exception>
        public async Task<Status> StatusAsync(FolderInfo folder, CancellationToken cancel = default)
        {
            Guard.NotNull(folder, nameof(folder));
            return await new StatusSender(this).SendAsync(folder, cancel);
        }

        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when packet exchange between proxy and mail server fails.</exception>
        public async Task<Status> StatusAsync(string folder, CancellationToken cancel = default)
        {
            Guard.NotNull(folder, nameof(folder));
            return await StatusAsync(ToFolder(folder), cancel);
        }

        /// <summary>
        /// Closes current selected folder using CLOSE command.
        /// </summary>
        /// <exception cref="ImapResponseException"/>
        /// <exception cref="ProxyException">Thrown when packet exchange between proxy and mail server fails.</exception>
        public async Task CloseCurrentFolderAsync(CancellationToken cancel = default)
        {
            await SendCommandAsync("CLOSE", cancel);
            _currentFolder = null;
        }

        #endregion
    }
}
