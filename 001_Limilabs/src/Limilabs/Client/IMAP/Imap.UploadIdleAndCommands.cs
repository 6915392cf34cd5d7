using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Threading;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Access to IMAP server using asynchronous methods.
    /// </summary>
    public partial class Imap : ClientBase
    {
        /// <summary>
        /// Gets folders using asynchronous operation.
        /// </summary>
        public Task<List<FolderInfo>> GetFoldersTreeAsync(SubFolders subFolders, CancellationToken cancel = default)
        {
            return GetFoldersTreeAsync(FolderCommand.SubFoldersOf(subFolders), cancel);
        }

        /// <summary>
        /// Gets subfolders using asynchronous operation.
        /// </summary>
        public Task<List<FolderInfo>> GetFoldersTreeAsync(FolderInfo parent, SubFolders subFolders, CancellationToken cancel = default)
        {
            return GetFoldersTreeAsync(FolderCommand.SubFoldersOf(parent, subFolders), cancel);
        }

        /// <summary>
        /// Gets subfolders using asynchronous operation.
        /// </summary>
        public Task<List<FolderInfo>> GetFoldersTreeAsync(string parent, SubFolders subFolders, CancellationToken cancel = default)
        {
            var folderInfo = ToFolder(parent);
            return GetFoldersTreeAsync(folderInfo, subFolders, cancel);
        }

        #region FindFolderAsync

        Task<FolderInfo> FindFolderAsync(string folder, CancellationToken cancel = default)
        {
            var folderInfo = ToFolder(folder);
            return FindFolderAsync(folderInfo, cancel);
        }

        async Task<FolderInfo> FindFolderAsync(FolderInfo folderInfo, CancellationToken cancel = default)
        {
            var folders = await GetFoldersTreeAsync(SubFolders.All, cancel);
            if (folders.Count == 0)
                return null;

            FolderInfo foundFolder = null;

            var rest = new string(folderInfo.Separator, 1);
            var path = folderInfo.FullName;
            while (path.StartsWith(rest))
                path = path.Remove(0, 1);

            var names = path.Split(new[] { folderInfo.Separator }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length == 0)
                return null;

            foreach (var item in folders)
            {
                if (item.Name == names[0])
                    foundFolder = item;
            }

            if (foundFolder == null)
                return null;

            // Are we there?
            if (names.Length == 1)
                return foundFolder;

            // Go deeper
            var ns = new string[names.Length - 1];
            Array.Copy(names, 1, ns, 0, names.Length - 1);
            var newPath = string.Join(folderInfo.Separator.ToString(), ns);
            var newFolderInfo = new FolderInfo(newPath, foundFolder.Separator);
            return await FindFolderAsync(newFolderInfo, cancel);
        }
        #endregion

        #region DeleteFolderRecursivelyAsync
        /// <summary>
        /// Delete folder recursively using asynchronous operation. In first place removes all subfolders/messages and then the folder itself.
        /// </summary>
        /// <param name="folder">Folder's full name.</param>
        /// <param name="cancel">Cancellation token.</param>
        public async Task DeleteFolderRecursivelyAsync(string folder, CancellationToken cancel = default)
        {
            var folderInfo = await FindFolderAsync(folder, cancel);
            if (folderInfo == null)
                throw new Exception(@"Folder '" + folder + @"' does not exist.");

            await DeleteFolderRecursivelyAsync(folderInfo, cancel);
        }

        /// <summary>
        /// Delete folder recursively using asynchronous operation. In first place removes all subfolders/messages and then the folder itself.
        /// </summary>
        /// <param name="folder">Folder to remove. It can have subfolders and messages.</param>
        /// <param name="cancel">Cancellation token.</param>
        public async Task DeleteFolderRecursivelyAsync(FolderInfo folder, CancellationToken cancel = default)
        {
            IList<FolderInfo> subfolders;

            //get subfolders if needed
            if (folder.HasSubfolders)
                subfolders = folder.SubFolders;
            else
                subfolders = await GetFoldersTreeAsync(folder, SubFolders.All, cancel);

            //delete each subfolder
            foreach (var subfolder in subfolders)
                await DeleteFolderRecursivelyAsync(subfolder);

            //delete folder itself
            if (folder.CanSelect)
                DeleteFolder(folder);
        }

        #endregion

        internal async Task<char?> GetFolderSeparatorAsync(CancellationToken cancel = default)
        {
            return GetDirectorySeparator();
        }

        /// <summary>
        /// Uploads message to remote folder using asynchronous operation.
        /// </summary>
        /// <param name="folder">Path to remote folder.</param>
        /// <param name="eml">Message as array of bytes.</param>
        /// <param name="messageInfo">Informs the server about options of the uploaded message like date, flags etc.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Appended message UID in remote mailbox.</returns>
        public Task<long?> UploadMessageAsync(string folder, byte[] eml, UploadMessageInfo messageInfo, CancellationToken cancel = default)
        {
            var folderInfo = ToFolder(folder);
            return UploadMessageAsync(folderInfo, eml, messageInfo, cancel);
        }

        /// <summary>
        /// Uploads message to remote folder using asynchronous operation.
        /// </summary>
        /// <param name="folder">Path to remote folder.</param>
        /// <param name="email">Message to upload.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Appended message UID in remote mailbox.</returns>
        public Task<long?> UploadMessageAsync(string folder, Limilabs.Mail.IMail email, CancellationToken cancel = default)
        {
            Guard.NotNull(email, StringTable.Get("nmlygw10OOMPknBZTExqvw=="));
            return UploadMessageAsync(folder, System.Text.Encoding.UTF8.GetBytes(email.RenderEml()), cancel);
        }

        /// <summary>
        /// Uploads message to remote folder using asynchronous operation.
        /// </summary>
        /// <param name="folder">Path to remote folder.</param>
        /// <param name="eml">Message as array of bytes.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Appended message UID in remote mailbox.</returns>
        public Task<long?> UploadMessageAsync(string folder, byte[] eml, CancellationToken cancel = default)
        {
            var folderInfo = ToFolder(folder);
            return UploadMessageAsync(folderInfo, eml, cancel);
        }

        /// <summary>
        /// Uploads message to remote folder using asynchronous operation.
        /// </summary>
        /// <param name="folder">Path to remote folder.</param>
        /// <param name="email">Message to upload.</param>
        /// <param name="messageInfo">Informs the server about options of the uploaded message like date, flags etc.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Appended message UID in remote mailbox.</returns>
        public Task<long?> UploadMessageAsync(string folder, Limilabs.Mail.IMail email, UploadMessageInfo messageInfo, CancellationToken cancel = default)
        {
            Guard.NotNull(email, StringTable.Get("nmlygw10OOMPknBZTExqvw=="));
            return UploadMessageAsync(folder, System.Text.Encoding.UTF8.GetBytes(email.RenderEml()), messageInfo, cancel);
        }

        /// <summary>
        /// Uploads message to remote folder using asynchronous operation.
        /// </summary>
        /// <param name="folder">Remote folder.</param>
        /// <param name="email">Message to upload.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Appended message UID in remote mailbox.</returns>
        public Task<long?> UploadMessageAsync(FolderInfo folder, Limilabs.Mail.IMail email, CancellationToken cancel = default)
        {
            Guard.NotNull(email, StringTable.Get("nmlygw10OOMPknBZTExqvw=="));
            return UploadMessageAsync(folder, System.Text.Encoding.UTF8.GetBytes(email.RenderEml()), cancel);
        }

        /// <summary>
        /// Uploads message to remote folder using asynchronous operation.
        /// </summary>
        /// <param name="folder">Remote folder.</param>
        /// <param name="eml">Message as array of bytes.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Appended message UID in remote mailbox.</returns>
        public Task<long?> UploadMessageAsync(FolderInfo folder, byte[] eml, CancellationToken cancel = default)
        {
            var messageInfo = new UploadMessageInfo();
            messageInfo.Flags.Add(Flag.Seen);

            return UploadMessageAsync(folder, eml, messageInfo, cancel);
        }

        /// <summary>
        /// Uploads message to remote folder using asynchronous operation.
        /// </summary>
        /// <param name="folder">Remote folder.</param>
        /// <param name="eml">Message as array of bytes.</param>
        /// <param name="messageInfo">Informs the server about options of the uploaded message like date, flags etc.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Appended message UID in remote mailbox.</returns>
        public Task<long?> UploadMessageAsync(FolderInfo folder, byte[] eml, UploadMessageInfo messageInfo, CancellationToken cancel = default)
        {
            return new MessageUploader(this).UploadAsync(folder, eml, messageInfo, cancel);
        }

        /// <summary>
        /// Uploads message to remote folder using asynchronous operation.
        /// </summary>
        /// <param name="folder">Remote folder.</param>
        /// <param name="email">Message to upload.</param>
        /// <param name="messageInfo">Informs the server about options of the uploaded message like date, flags etc.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Appended message UID in remote mailbox.</returns>
        public Task<long?> UploadMessageAsync(FolderInfo folder, Limilabs.Mail.IMail email, UploadMessageInfo messageInfo, CancellationToken cancel = default)
        {
            Guard.NotNull(email, StringTable.Get("nmlygw10OOMPknBZTExqvw=="));
            return UploadMessageAsync(folder, System.Text.Encoding.UTF8.GetBytes(email.RenderEml()), messageInfo, cancel);
        }

        /// <summary>
        /// Uploads message to selected remote folder using asynchronous operation.
        /// </summary>
        /// <param name="email">Message to upload.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Appended message UID in remote mailbox.</returns>
        public Task<long?> UploadMessageAsync(Limilabs.Mail.IMail email, CancellationToken cancel = default)
        {
            CheckCurrentFolderIsSelected();
            return UploadMessageAsync(CurrentFolder.Folder, email, cancel);
        }

        /// <summary>
        /// Uploads message to selected remote folder using asynchronous operation.
        /// </summary>
        /// <param name="eml">Message as array of bytes.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Appended message UID in remote mailbox.</returns>
        public Task<long?> UploadMessageAsync(byte[] eml, CancellationToken cancel = default)
        {
            CheckCurrentFolderIsSelected();
            return UploadMessageAsync(CurrentFolder.Folder, eml, cancel);
        }

        /// <summary>
        /// Uploads message to selected remote folder using asynchronous operation.
        /// </summary>
        /// <param name="eml">Message as array of bytes.</param>
        /// <param name="messageInfo">Informs the server about options of the uploaded message like date, flags etc.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Appended message UID in remote mailbox.</returns>
        public Task<long?> UploadMessageAsync(byte[] eml, UploadMessageInfo messageInfo, CancellationToken cancel = default)
        {
            CheckCurrentFolderIsSelected();
            return UploadMessageAsync(CurrentFolder.Folder, eml, messageInfo, cancel);
        }

        /// <summary>
        /// Uploads message to selected remote folder using asynchronous operation.
        /// </summary>
        /// <param name="email">Message to upload.</param>
        /// <param name="messageInfo">Informs the server about options of the uploaded message like date, flags etc.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Appended message UID in remote mailbox.</returns>
        public Task<long?> UploadMessageAsync(Limilabs.Mail.IMail email, UploadMessageInfo messageInfo, CancellationToken cancel = default)
        {
            CheckCurrentFolderIsSelected();
            return UploadMessageAsync(CurrentFolder.Folder, email, messageInfo, cancel);
        }

        /// <summary>
        /// Waits for any changes inside selected folder. It uses IMAP IDLE functionality.
        /// </summary>
        /// <returns>Folder status.</returns>
        public Task<FolderStatus> IdleAsync()
        {
            return IdleAsync(TimeSpan.FromMinutes(10));
        }

        /// <summary>
        /// Waits for any changes inside selected folder. It uses IMAP IDLE functionality.
        /// </summary>
        /// <param name="timeout">Time to wait for changes.</param>
        /// <returns>Folder status.</returns>
        public async Task<FolderStatus> IdleAsync(TimeSpan timeout)
        {
            CheckCurrentFolderIsSelected();

            await _idle.IdleAsync(timeout);
            return _currentFolder;
        }

        internal Task<ImapResponse> AssureOkAsync(string format, object param0, CancellationToken cancel = default)
        {
            return AssureOkAsync(format, new[] { param0 }, cancel);
        }
        internal Task<ImapResponse> AssureOkAsync(string format, object param0, object param1, CancellationToken cancel = default)
        {
            return AssureOkAsync(format, new[] { param0, param1 }, cancel);
        }
        internal Task<ImapResponse> AssureOkAsync(string format, object param0, object param1, object param2, CancellationToken cancel = default)
        {
            return AssureOkAsync(format, new[] { param0, param1, param2 }, cancel);
        }
        internal Task<ImapResponse> AssureOkAsync(string format, object param0, object param1, object param2, object param3, CancellationToken cancel = default)
        {
            return AssureOkAsync(format, new[] { param0, param1, param2, param3 }, cancel);
        }
        internal Task<ImapResponse> AssureOkAsync(string format, object[] args, CancellationToken cancel = default)
        {
            var command = string.Format(format, args);
            return SendCommandAsync(command, true, cancel);
        }

        /// <summary>
        /// Sends command to IMAP server.
        /// </summary>
        /// <param name="command">IMAP command.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Server response</returns>
        public Task<ImapResponse> SendCommandAsync(string command, CancellationToken cancel = default)
        {
            return SendCommandAsync(command, true, cancel);
        }

        /// <summary>
        /// Sends raw command to IMAP server.
        /// </summary>
        /// <param name="command">IMAP command.</param>
        /// <param name="throwException">Throw exception for non-OK results?</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Server response</returns>
        public Task<ImapResponse> SendCommandAsync(string command, bool throwException, CancellationToken cancel = default)
        {
            var imapCommand = Command();
            imapCommand.Add(command);
            return ExecuteCommandAsync(imapCommand, throwException, cancel);
        }

        internal Task<ImapResponse> ExecuteOkAsync(ImapCommand command, CancellationToken cancel = default)
        {
            return ExecuteCommandAsync(command, true, cancel);
        }

        internal async Task<ImapResponse> ExecuteCommandAsync(ImapCommand command, bool throwException, CancellationToken cancel = default)
        {
            await WriteCommandAsync(command, cancel);
            var imapResponse = await ReceiveResponseAsync(command.Tag, cancel);
            if (throwException && imapResponse.Status != ImapResponseStatus.Positive)
                throw new Exception("Server did not respond with 'OK' to the command '" + MaskCommand(command.Command) + "'(response = " + imapResponse.Status + ")." + imapResponse.Message);

            return imapResponse;
        }

        Task WriteCommandAsync(ImapCommand command, CancellationToken cancel = default)
        {
            return new CommandWriter(this).WriteAsync(command, cancel);
        }

        /// <summary>
        /// Sends raw command to IMAP server.
        /// </summary>
        /// <param name="command">IMAP command.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Server response</returns>
        internal Task<ImapResponse> StartCommandAsync(string command, CancellationToken cancel = default)
        {
            var cmd = Command();
            cmd.Add(command);
            return StartCommandAsync(cmd, cancel);
        }

        /// <summary>
        /// Sends command and receives response from IMAP server.
        /// </summary>
        /// <param name="command">IMAP command.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Server response</returns>
        internal async Task<ImapResponse> StartCommandAsync(ImapCommand command, CancellationToken cancel = default)
        {
            await WriteCommandAsync(command, cancel);
            return await ReceiveResponseAsync(command.Tag, cancel);
        }

        /// <summary>
        /// Receives response from IMAP server.
        /// </summary>
        /// <param name="tag">IMAP tag.</param>
        /// <param name="cancel">Cancellation token.</param>
        /// <returns>Server response</returns>
        public async Task<ImapResponse> ReceiveResponseAsync(string tag, CancellationToken cancel = default)
        {
            var response = ReceiveResponseNow(tag);
            await ReadResponseAsync(response, cancel);
            return response;
        }

        internal async Task ReadResponseAsync(ImapResponse response, CancellationToken cancel = default)
        {
            OnReceivedResponse(response);
        }

        Task<ImapResponse> ExecuteFolderCommandAsync(string command, FolderInfo folder, CancellationToken cancel = default)
        {
            return new CommandWithFolderSender(this).SendAsync(command, folder, cancel);
        }

        /// <summary>
        /// Logs out from the IMAP server and closes connection.
        /// </summary>
        /// <param name="cancel">Cancellation token.</param>
        public Task CloseAsync(CancellationToken cancel = default)
        {
            return CloseAsync(true, cancel);
        }

        /// <summary>
        /// Logs out from the IMAP server and closes connection.
        /// </summary>
        /// <param name="throwException">Throw exception if server returns error code?</param>
        /// <param name="cancel">Cancellation token.</param>
        public async Task CloseAsync(bool throwException, CancellationToken cancel = default)
        {
            try
            {
                if (State == ClientState.Connected || State == ClientState.LoggedIn)
                {
                    await SendLogoutAsync(throwException, cancel);

                }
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

        async Task SendLogoutAsync(bool throwException, CancellationToken cancel = default)
        {
            await SendCommandAsync("LOGOUT", throwException, cancel);
        }

        /// <summary>
        /// Noop keep-alive method.
        /// </summary>
        /// <param name="cancel">Cancellation token.</param>
        public Task NoopAsync(CancellationToken cancel = default)
        {
            return SendCommandAsync(StringTable.Get(""), true, cancel);
        }
    }
}
