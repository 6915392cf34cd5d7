using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Limilabs.Mail.Encoding2;
using Limilabs.Mail.Headers;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Fetches one part of a message (BODY[part], or BODY.PEEK[part] that leaves the message
    /// unseen), the whole part or its first bytes, and decodes its transfer encoding.
    /// </summary>
    internal class PartFetcher
    {
        private readonly Imap _imap;

        public PartFetcher(Imap imap)
        {
            _imap = imap;
        }

        /// <summary>
        /// BODY.PEEK instead of BODY.
        /// </summary>
        public bool Peek { get; set; }

        public FetchIdType IdType { get; set; } = FetchIdType.Uid;

        /// <summary>
        /// The part's own header lines (BODY[part.MIME]).
        /// </summary>
        public Task<byte[]> GetHeadersAsync(MimeStructure structure, CancellationToken cancel)
        {
            return FetchAsync(structure, structure.ID + ".MIME", null, cancel);
        }

        public async Task<byte[]> GetDataAsync(MimeStructure structure, CancellationToken cancel)
        {
            return Decode(structure, await FetchAsync(structure, structure.ID, null, cancel));
        }

        /// <summary>
        /// The part's first <paramref name="count"/> bytes as sent (before decoding).
        /// </summary>
        public Task<byte[]> GetDataPartAsync(MimeStructure structure, long count, CancellationToken cancel)
        {
            return FetchAsync(structure, structure.ID, count, cancel);
        }

        /// <summary>
        /// Fetches each part and keeps its data in the part (Data).
        /// </summary>
        public async Task GetDataListAsync(List<MimeStructure> structures, CancellationToken cancel)
        {
            foreach (MimeStructure structure in structures)
                structure.Data = await GetDataAsync(structure, cancel);
        }

        public async Task<string> GetTextAsync(MimeTextStructure structure, CancellationToken cancel)
        {
            byte[] data = await GetDataAsync(structure, cancel);
            return data == null ? null : structure.Encoding.GetString(data);
        }

        public async Task<string> GetTextPartAsync(MimeTextStructure structure, long count, CancellationToken cancel)
        {
            byte[] data = await GetDataPartAsync(structure, count, cancel);
            return data == null ? null : structure.Encoding.GetString(data);
        }

        private async Task<byte[]> FetchAsync(MimeStructure structure, string section, long? count, CancellationToken cancel)
        {
            Guard.NotNull(structure, nameof(structure));
            string id = IdType == FetchIdType.Uid ? "UID FETCH " + structure.UID : "FETCH " + structure.MessageNumber;
            string item = (Peek ? "BODY.PEEK[" : "BODY[") + section + "]" + (count == null ? "" : "<0." + count + ">");
            ImapResponse response = await _imap.ExecuteCommandAsync(_imap.Command(id + " (UID " + item + ")"), true, cancel);
            return new FetchResponseParser(response).GetEml();
        }

        private static byte[] Decode(MimeStructure structure, byte[] data)
        {
            if (data == null)
                return null;
            string text = Encoding.ASCII.GetString(data);
            if (structure.ContentTransferEncoding == MimeEncoding.Base64)
                return new Base64().DecodeFromString(text);
            if (structure.ContentTransferEncoding == MimeEncoding.QuotedPrintable)
                return new QuotedPrintable().DecodeFromString(text);
            return data;
        }
    }
}
