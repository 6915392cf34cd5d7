/*
 * Fetches body sections of messages over IMAP and stores the returned bytes in MimeStructure
 * objects, addressing messages either by UID or by message number according to Type. Public
 * methods check their input and the connection, then call DownloadByUID or DownloadByMessageNumber
 * (or an async twin). These build a FETCH command for one part ID and pass the parsed reply to
 * LoadDataByUID or LoadDataByMessageNumber. The batch methods group structures by ID, so each
 * distinct ID costs one round trip that covers every listed message. Results are written into the
 * structures through ParseBody, and the byte and text methods then read Data or Text back from
 * them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP.Extension
{
    class ReadAllText
    {
        readonly Imap imap;
        bool peek;
        RetrieveType type;

        public ReadAllText(Imap imap)
        {
            this.imap = imap;
            // By default messages are addressed by UID and fetched without PEEK. Under IMAP, such
            // a body fetch sets the \Seen flag on the message.
            Peek = false;
            Type = RetrieveType.UID;
        }

        public bool Peek
        {
            get { return peek; }
            set { peek = value; }
        }

        public RetrieveType Type
        {
            get { return type; }
            set { type = value; }
        }

        public void GetAllBodyTexts(List<MimeStructure> structures)
        {
            switch (Type)
            {
                case RetrieveType.MessageNumber:
                    DownloadBodyReferencesByMessageNumber(structures);
                    break;
                case RetrieveType.UID:
                    DownloadBodyReferencesByUID(structures);
                    break;
            }
        }

        public Task GetAllBodyTextsAsync(List<MimeStructure> structures, CancellationToken cancel = default)
        {
            // This method is not async, so an unsupported Type throws at the call itself rather
            // than inside the returned task.
            return Type switch
            {
                RetrieveType.MessageNumber => DownloadBodyReferencesByMessageNumberAsync(structures, cancel),
                RetrieveType.UID => DownloadBodyReferencesByUIDAsync(structures, cancel),
                _ => throw new NotSupportedException(Type.ToString()),
            };
        }

        void DownloadBodyReferencesByUID(List<MimeStructure> structures)
        {
            CheckStructuresCollection(structures);

            // Each distinct part ID gets its own FETCH. For example, structures with IDs 1, 2, 1
            // produce two commands, and the first lists two messages.
            foreach (var group in GroupBodyReferences(structures))
            {
                // Requesting the whole section makes DownloadByUID parse the reply with
                // GetMessages rather than GetPartialMessages.
                DownloadByUID(group.Value, PartialRange.Whole);
            }
        }

        void DownloadBodyReferencesByMessageNumber(List<MimeStructure> structures)
        {
            CheckStructuresCollection(structures);

            foreach (var group in GroupBodyReferences(structures))
            {
                DownloadByMessageNumber(group.Value, PartialRange.Whole);
            }
        }

        async Task DownloadBodyReferencesByUIDAsync(List<MimeStructure> structures, CancellationToken cancel = default)
        {
            CheckStructuresCollection(structures);

            foreach (var group in GroupBodyReferences(structures))
            {
                await DownloadByUIDAsync(group.Value, PartialRange.Whole, cancel);
            }
        }

        async Task DownloadBodyReferencesByMessageNumberAsync(List<MimeStructure> structures, CancellationToken cancel = default)
        {
            CheckStructuresCollection(structures);

            foreach (var group in GroupBodyReferences(structures))
            {
                await DownloadByMessageNumberAsync(group.Value, PartialRange.Whole, cancel);
            }
        }

        /// <summary>
        /// The structure goes in a one-element list, so one FETCH is sent. If the reply has no
        /// entry for this structure, ParseBody is never called and Data is returned unchanged.
        /// </summary>
        public byte[] GetAllBodyData(MimeStructure structure)
        {
            CheckStructure(structure);

            switch (Type)
            {
                case RetrieveType.MessageNumber:
                    DownloadByMessageNumber(new List<MimeStructure>() { structure }, PartialRange.Whole);
                    break;
                case RetrieveType.UID:
                    DownloadByUID(new List<MimeStructure>() { structure }, PartialRange.Whole);
                    break;
                default:
                    throw new NotSupportedException();
            }
            return structure.Data!;
        }

        public async Task<byte[]> GetAllBodyDataAsync(MimeStructure structure, CancellationToken cancel = default)
        {
            CheckStructure(structure);

            switch (Type)
            {
                case RetrieveType.MessageNumber:
                    await DownloadByMessageNumberAsync(new List<MimeStructure>() { structure }, PartialRange.Whole, cancel);
                    break;
                case RetrieveType.UID:
                    await DownloadByUIDAsync(new List<MimeStructure>() { structure }, PartialRange.Whole, cancel);
                    break;
                default:
                    throw new NotSupportedException(Type.ToString());
            }
            return structure.Data!;
        }

        /// <summary>
        /// fetchSize is scaled by the structure's EncodingSizeFactor in PartialFetch. The byte
        /// count requested from the server can therefore differ from fetchSize.
        /// </summary>
        public byte[] GetBodyPart(MimeStructure structure, long fetchSize)
        {
            CheckStructure(structure);

            switch (Type)
            {
                case RetrieveType.MessageNumber:
                    DownloadByMessageNumber(new List<MimeStructure>() { structure }, PartialFetch(structure, fetchSize));
                    break;
                case RetrieveType.UID:
                    DownloadByUID(new List<MimeStructure>() { structure }, PartialFetch(structure, fetchSize));
                    break;
                default:
                    throw new NotSupportedException();
            }
            return structure.Data!;
        }

        /// <summary>
        /// Same as GetBodyPart, with count scaled through PartialFetch before it goes into the
        /// command.
        /// </summary>
        public async Task<byte[]> GetBodyPartAsync(MimeStructure structure, long count, CancellationToken cancel = default)
        {
            CheckStructure(structure);

            switch (Type)
            {
                case RetrieveType.MessageNumber:
                    await DownloadByMessageNumberAsync(new List<MimeStructure>() { structure }, PartialFetch(structure, count), cancel);
                    break;
                case RetrieveType.UID:
                    await DownloadByUIDAsync(new List<MimeStructure>() { structure }, PartialFetch(structure, count), cancel);
                    break;
                default:
                    throw new NotSupportedException(Type.ToString());
            }
            return structure.Data!;
        }

        public string GetAllText(MimeTextStructure structure)
        {
            // The returned bytes are not needed here, because ParseBody has already stored the
            // data in the structure and Text is read from it.
            GetAllBodyData(structure);
            return structure.Text;
        }

        public async Task<string> GetAllTextAsync(MimeTextStructure structure, CancellationToken cancel = default)
        {
            await GetAllBodyDataAsync(structure, cancel);
            return structure.Text;
        }

        public string GetTextPart(MimeTextStructure structure, long fetchSize)
        {
            // Text reflects only the partial bytes fetched, not the whole part.
            GetBodyPart(structure, fetchSize);
            return structure.Text;
        }

        public async Task<string> GetTextPartAsync(MimeTextStructure structure, long count, CancellationToken cancel = default)
        {
            await GetBodyPartAsync(structure, count, cancel);
            return structure.Text;
        }

        /// <summary>
        /// The text is inserted straight after BODY, giving BODY.PEEK[...] when Peek is on. Under
        /// IMAP, a PEEK fetch leaves the \Seen flag unchanged.
        /// </summary>
        string BodyPeek
        {
            get
            {
                if (peek)
                {
                    return ".PEEK";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Structures keep their input order within each list. Every list holds at least one item,
        /// and that is what lets the download methods read element 0. A null ID makes the
        /// dictionary lookup throw ArgumentNullException.
        /// </summary>
        static Dictionary<string, List<MimeStructure>> GroupBodyReferences(List<MimeStructure> structures)
        {
            var d = new Dictionary<string, List<MimeStructure>>();
            foreach (MimeStructure structure in structures)
            {
                if (!d.ContainsKey(structure.ID!))
                    d[structure.ID!] = new List<MimeStructure>();

                d[structure.ID!].Add(structure);
            }
            return d;
        }

        /// <summary>
        /// Fetches the ID.MIME section, which in IMAP is the MIME header of that part rather than
        /// its body. The argument checks run inside the helper, after this dispatch on Type.
        /// </summary>
        public byte[] DownloadEntireMIME(MimeStructure structure)
        {
            return type switch
            {
                RetrieveType.MessageNumber => DownloadMimeByMessageNumber(structure),
                RetrieveType.UID => DownloadMimeByUID(structure),
                _ => throw new NotSupportedException(type.ToString()),
            };
        }

        byte[] DownloadMimeByMessageNumber(MimeStructure structure)
        {
            CheckStructure(structure);

            // UID is requested alongside the section, and the whole reply is handed to GetBody
            // together with the structure to pick out the bytes.
            return new CompletedFetch(imap.ExecuteCommand(
                "FETCH {0} (UID BODY{1}[{2}.MIME])",
                structure.MessageNumber,
                BodyPeek,
                structure.ID)).GetBody(structure);
        }

        byte[] DownloadMimeByUID(MimeStructure structure)
        {
            CheckStructure(structure);

            return new CompletedFetch(imap.ExecuteCommand(
                "UID FETCH {0} (UID BODY{1}[{2}.MIME])",
                structure.UID,
                BodyPeek,
                structure.ID)).GetBody(structure);
        }

        /// <summary>
        /// This is not an async method, so an unsupported type throws synchronously instead of
        /// producing a faulted task.
        /// </summary>
        public Task<byte[]> DownloadEntireMIMEAsync(MimeStructure structure, CancellationToken cancel = default)
        {
            switch (type)
            {
                case RetrieveType.MessageNumber:
                    return DownloadMimeByMessageNumberAsync(structure, cancel);
                case RetrieveType.UID:
                    return DownloadMimeByUIDAsync(structure, cancel);
                default:
                    throw new NotSupportedException(type.ToString());
            }
        }

        async Task<byte[]> DownloadMimeByMessageNumberAsync(MimeStructure structure, CancellationToken cancel = default)
        {
            CheckStructure(structure);

            // The cancellation token goes in as the final argument, after the format values.
            ImapResponse response = await imap.ExecuteCommandAsync(
                "FETCH {0} (UID BODY{1}[{2}.MIME])",
                structure.MessageNumber,
                BodyPeek,
                structure.ID,
                cancel);
            return new CompletedFetch(response).GetBody(structure);
        }

        async Task<byte[]> DownloadMimeByUIDAsync(MimeStructure structure, CancellationToken cancel = default)
        {
            CheckStructure(structure);

            ImapResponse response = await imap.ExecuteCommandAsync(
                "UID FETCH {0} (UID BODY{1}[{2}.MIME])",
                structure.UID,
                BodyPeek,
                structure.ID,
                cancel);
            return new CompletedFetch(response).GetBody(structure);
        }

        void DownloadByUID(List<MimeStructure> structures, PartialRange partial)
        {
            // Callers pass either a group from GroupBodyReferences or a one-element list, so the
            // list is never empty. Every item in a group shares this ID, so the first one stands
            // for all of them.
            string id = structures[0].ID!;

            // Reading UID!.Value throws InvalidOperationException for a structure with no UID, so
            // UID mode needs every UID to be set.
            var uids = structures.ConvertAll(x => x.UID!.Value);
            // With Peek on and ID 2, the item becomes BODY.PEEK[2] followed by whatever the
            // partial range renders. One command covers all the UIDs in the set.
            var response = new CompletedFetch(imap.ExecuteCommand("UID FETCH {0} (UID BODY{1}[{2}]{3})",
                new SequenceSet(uids).ToCommandString(),
                BodyPeek,
                id,
                partial));

            // Whole and partial fetches come back in different shapes, so each is parsed by its
            // own method before the data is matched to structures.
            var messages = partial == PartialRange.Whole
                ? response.GetMessages(id)
                : response.GetPartialMessages(id);
            LoadDataByUID(structures, messages);
        }

        async Task DownloadByUIDAsync(List<MimeStructure> structures, PartialRange partial, CancellationToken cancel = default)
        {
            string id = structures[0].ID!;

            var uids = structures.ConvertAll(x => x.UID!.Value);
            var response = new CompletedFetch(await imap.ExecuteCommandAsync("UID FETCH {0} (UID BODY{1}[{2}]{3})",
                new SequenceSet(uids).ToCommandString(),
                BodyPeek,
                id,
                partial,
                cancel));

            var messages = partial == PartialRange.Whole
                ? response.GetMessages(id)
                : response.GetPartialMessages(id);
            LoadDataByUID(structures, messages);
        }

        void DownloadByMessageNumber(List<MimeStructure> structures, PartialRange partial)
        {
            string id = structures[0].ID!;

            // Unlike the UID path, message numbers are used directly with no null check.
            var numbers = structures.ConvertAll(x => x.MessageNumber);
            var response = new CompletedFetch(imap.ExecuteCommand("FETCH {0} (UID BODY{1}[{2}]{3})",
                new SequenceSet(numbers).ToCommandString(),
                BodyPeek,
                id,
                partial));

            var messages = partial == PartialRange.Whole
                ? response.GetMessages(id)
                : response.GetPartialMessages(id);
            LoadDataByMessageNumber(structures, messages);
        }

        async Task DownloadByMessageNumberAsync(List<MimeStructure> structures, PartialRange partial, CancellationToken cancel = default)
        {
            string id = structures[0].ID!;

            var numbers = structures.ConvertAll(x => x.MessageNumber);
            // Mirrors DownloadByUIDAsync but sends a plain FETCH over message numbers. The reply
            // is then matched by number instead of UID.
            var response = new CompletedFetch(await imap.ExecuteCommandAsync("FETCH {0} (UID BODY{1}[{2}]{3})",
                new SequenceSet(numbers).ToCommandString(),
                BodyPeek,
                id,
                partial,
                cancel));

            var messages = partial == PartialRange.Whole
                ? response.GetMessages(id)
                : response.GetPartialMessages(id);
            LoadDataByMessageNumber(structures, messages);
        }

        //----- Checks

        void CheckStructuresCollection(List<MimeStructure> structures)
        {
            // A null list or any null element is rejected before the connection check. An empty
            // list passes and leads to no FETCH at all.
            ThrowIf.ArgumentNull(structures, nameof(structures));
            ThrowIf.False(structures.TrueForAll(x => x != null), nameof(structures));

            imap.EnsureNotDisposed();
        }

        void CheckStructure(MimeStructure structure)
        {
            ThrowIf.ArgumentNull(structure, nameof(structure));

            // Runs after the null check, so a null argument is reported even when the client is
            // already disposed.
            imap.EnsureNotDisposed();
        }

        //----- Helpers

        static PartialRange PartialFetch(MimeStructure structure, long count)
        {
            // The product is rounded half up by adding 0.5 and truncating. For example, count 3
            // with factor 1.5 gives 4.5 + 0.5 = 5.0, so 5 bytes are requested.
            return new PartialRange((long)(count * structure.EncodingSizeFactor + 0.5f));
        }

        static void LoadDataByUID(List<MimeStructure> structures, List<MessageData> messages)
        {
            // Connect to message data

            foreach (MessageData data in messages)
            {
                // Find returns the first structure with this UID, so a later duplicate in the list
                // receives no data.
                var structure = structures.Find(
                    x => x.UID == data.UID);

                // A reply entry that matches no structure is skipped by the null check.
                structure?.ParseBody(data.EmlData);
            }
        }

        static void LoadDataByMessageNumber(List<MimeStructure> structures, List<MessageData> messages)
        {
            // Connect to message data

            foreach (MessageData data in messages)
            {
                // Matching is by message number, so a reply entry with no matching number is
                // ignored. Where numbers repeat, only the first structure is filled.
                var structure = structures.Find(x => x.MessageNumber == data.MessageNumber);
                structure?.ParseBody(data.EmlData);
            }
        }
    }
}
