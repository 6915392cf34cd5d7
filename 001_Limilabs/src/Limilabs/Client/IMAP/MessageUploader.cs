using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Puts a message into a folder with APPEND (RFC 3501 6.3.11): the folder, the flags and date
    /// of the upload info, then the message as a literal once the server asks for it. Returns the
    /// new message's UID when the server reports it (APPENDUID, RFC 4315).
    /// </summary>
    internal class MessageUploader
    {
        private readonly Imap _imap;

        public MessageUploader(Imap imap)
        {
            _imap = imap;
        }

        public long? Upload(FolderInfo folder, byte[] eml, UploadMessageInfo? messageInfo)
        {
            Guard.NotNull(folder, nameof(folder));
            Guard.NotNull(eml, nameof(eml));

            var parts = new ImapCommandList();
            (messageInfo ?? UploadMessageInfo.Empty()).Render(parts);

            ImapCommand command = _imap.Command("APPEND ");
            command.Add(folder);
            command.AddSpace();
            command.Add(parts.Command);
            command.Add("{" + eml.Length + "}");

            new CommandWriter(_imap).Write(command);
            ImapResponse ready = _imap.ReceiveResponse(command.Tag);
            if (ready.Status != ImapResponseStatus.SendMoreData)
                throw ready.Fail();

            _imap.Writer.Flush();
            _imap.Writer.BaseStream.Write(eml, 0, eml.Length);
            _imap.Writer.WriteLine();
            _imap.Writer.Flush();

            ImapResponse response = _imap.ReceiveResponse(command.Tag);
            response.ThrowIfResponseIsNotPositive();
            return new AppendUidParser(response).Uid;
        }

        public Task<long?> UploadAsync(FolderInfo folder, byte[] eml, UploadMessageInfo? messageInfo, CancellationToken cancel)
        {
            cancel.ThrowIfCancellationRequested();
            return Task.FromResult(Upload(folder, eml, messageInfo));
        }
    }
}
