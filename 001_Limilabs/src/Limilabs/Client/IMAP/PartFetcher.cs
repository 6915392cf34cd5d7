using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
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
            return Decode(structure, await FetchAsync(structure, structure.ID, null, cancel), false);
        }

        /// <summary>
        /// The part's first <paramref name="count"/> bytes, decoded: it asks for as many bytes as
        /// the transfer encoding needs to carry them, and three more for base64's last group of four.
        /// </summary>
        public async Task<byte[]> GetDataPartAsync(MimeStructure structure, long count, CancellationToken cancel)
        {
            long sent = (long)Math.Ceiling(count * MimeEncoding.Overhead(structure.ContentTransferEncoding)) + 3;
            byte[] data = Decode(structure, await FetchAsync(structure, structure.ID, sent, cancel), true);
            if (data.Length > count)
                Array.Resize(ref data, (int)count);
            return data;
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
            return structure.Encoding.GetString(await GetDataAsync(structure, cancel));
        }

        public async Task<string> GetTextPartAsync(MimeTextStructure structure, long count, CancellationToken cancel)
        {
            return structure.Encoding.GetString(await GetDataPartAsync(structure, count, cancel));
        }

        private async Task<byte[]> FetchAsync(MimeStructure structure, string section, long? count, CancellationToken cancel)
        {
            Guard.NotNull(structure, nameof(structure));
            string id = IdType == FetchIdType.Uid ? "UID FETCH " + structure.UID : "FETCH " + structure.MessageNumber;
            string item = (Peek ? "BODY.PEEK[" : "BODY[") + section + "]" + (count == null ? "" : "<0." + count + ">");
            ImapResponse response = await _imap.ExecuteCommandAsync(_imap.Command(id + " (UID " + item + ")"), true, cancel);
            return new FetchResponseParser(response).GetEml() ?? throw response.Fail();
        }

        private static byte[] Decode(MimeStructure structure, byte[] data, bool partial)
        {
            string text = Encoding.ASCII.GetString(data);
            if (structure.ContentTransferEncoding == MimeEncoding.Base64 && partial)
            {
                text = Regex.Replace(text, "[^A-Za-z0-9+/=]", "");
                text = text.Substring(0, text.Length - text.Length % 4);
            }
            if (structure.ContentTransferEncoding == MimeEncoding.Base64)
                return new Base64().DecodeFromString(text);
            if (structure.ContentTransferEncoding == MimeEncoding.QuotedPrintable)
                return new QuotedPrintable().DecodeFromString(text);
            return data;
        }
    }
}
