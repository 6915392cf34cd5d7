using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Limilabs.Client;
using Limilabs.Mail;

using Limilabs.Mail.Headers;
using System.Threading;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Attach handlers to events and execute any IMAP command.
    /// </summary>
    public partial class Imap : ClientBase
    {
        #region GetAll

        /// <summary>
        /// Gets list of all MessageIDs in selected folder.
        /// </summary>
        public Task<List<long>> GetAllAsync (CancellationToken cancel = default)
        {
            if (_identity == ImapIdentity.UidSearchFirst)
                return new ImapResponseStrategy (this).TryAsync<List<long>>
                (
                    new Func<Imap, Task<List<long>>> [3]
                    {
                        (imap) => imap.SearchAsync(Expression.UID(Range.From(1)), cancel),
                        (imap) => imap.SearchAsync(Expression.Since(new DateTime(1901, 1, 2)), cancel),
                        (imap) => imap.SearchAsync(Expression.All(), cancel)
                    }
                );

            return new ImapResponseStrategy (this).TryAsync<List<long>>
            (
                new Func<Imap, Task<List<long>>> [3]
                {
                    (imap) => imap.SearchAsync(Expression.All(), cancel),
                    (imap) => imap.SearchAsync(Expression.UID(Range.From(1)), cancel),
                    (imap) => imap.SearchAsync(Expression.Since(new DateTime(1901, 1, 2)), cancel)
                }
            );
        }

        #endregion

        #region Search

        /// <summary>
        /// Search using full Search tree API.
        /// </summary>
        public FluentSearch SearchAsync ()
        {
            EnsureFolderSelected();
            return new FluentSearch(this)
            {
                SearchSettings = _capabilities.ImapCapabilitiesObject,
                UseESearch = _capabilities.Supports (ImapExtension.ESearch)
            };
        }

        /// <summary>
        /// Search mailbox for messages currently set with specified flag.
        /// </summary>
        /// <returns>Reference to list of message IDs</returns>
        public Task<List<long>> SearchAsync (Flag flag, CancellationToken cancel = default)
        {
            var search = SearchAsync().Where (Expression.HasFlag (flag));
            return search.GetListAsync (cancel);
        }

        /// <summary>
        /// Search mailbox for messages filtered with specified criterion.
        /// </summary>
        /// <returns>Reference to list of message IDs</returns>
        public Task<List<long>> SearchAsync (ICriterion criterion, CancellationToken cancel = default)
        {
            var search = SearchAsync().Where (criterion);
            return search.GetListAsync (cancel);
        }

        #endregion

        #region Thread

        /// <summary>
        /// Group messages using specified method.
        /// </summary>
        public FluentThread ThreadAsync (ThreadMethod method)
        {
            EnsureFolderSelected();
            var thread = new FluentThread (this);
            thread.SupportedMethods.AddRange (_capabilities.GetThreadMethods ());
            thread.SetThreadMethod (method);
            return thread;
        }

        /// <summary>
        /// Group messages with specified method and criterion.
        /// </summary>
        public Task<List<MessageThread>> ThreadAsync (ThreadMethod method, ICriterion criterion, CancellationToken cancel = default)
        {
            var thread = ThreadAsync (method).Where (criterion);
            return thread.GetThreadsAsync (cancel);
        }

        #endregion

        #region GetHeaders

        /// <summary>
        /// Gets headers of specified message.
        /// </summary>
        /// <param name="uid">Unique ID</param>
        public async Task<byte[]> GetHeadersByUIDAsync (long uid, CancellationToken cancel = default)
        {
            var list = await GetHeadersByUIDAsync (new List<long> {uid}, cancel);
            if (list.Count == 0)
                return null;

            return list [0].EmlData;
        }

        /// <summary>
        /// Gets headers of specified message.
        /// </summary>
        /// <param name="messageNumber">Message number</param>
        public async Task<byte[]> GetHeadersByNumberAsync (long messageNumber, CancellationToken cancel = default)
        {
            var list = await GetHeadersByNumberAsync (new List<long> {messageNumber}, cancel);
            if (list.Count == 0)
                return null;

            return list [0].EmlData;
        }

        /// <summary>
        /// Gets headers of specified messages.
        /// </summary>
        /// <param name="uids">List of unique IDs</param>
        public async Task<List<MessageData>> GetHeadersByUIDAsync (List<long> uids, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if (uids.Count == 0)
                return new List<MessageData>();

            var r = await AssureOkAsync (
                            "UID FETCH {0} (UID BODY[HEADER])",
                            new SequenceSet (uids).ToImapString (),
                            cancel);

            return new FetchResponseParser (r).GetMessages();
        }

        /// <summary>
        /// Gets headers of specified messages.
        /// </summary>
        /// <param name="messageNumbers">List of message numbers</param>
        public async Task<List<MessageData>> GetHeadersByNumberAsync (List<long> messageNumbers, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if (messageNumbers.Count == 0)
                return new List<MessageData>();

            var r = await AssureOkAsync (
                            "FETCH {0} (UID BODY[HEADER])",
                            new SequenceSet (messageNumbers).ToImapString (),
                            cancel);

            return new FetchResponseParser (r).GetMessages();
        }

        #endregion

        #region PeekHeaders

        /// <summary>
        /// Gets headers of specified message. This does not set message state to seen.
        /// </summary>
        /// <param name="uid">Unique ID</param>
        public async Task<byte[]> PeekHeadersByUIDAsync (long uid, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            var r = await AssureOkAsync (
                            "UID FETCH {0} (UID BODY.PEEK[HEADER])",
                            uid,
                            cancel);

            return new FetchResponseParser (r).GetHeaders ();
        }

        /// <summary>
        /// Gets headers of specified message. This does not set message state to seen.
        /// </summary>
        /// <param name="messageNumber">Message number</param>
        public async Task<byte[]> PeekHeadersByNumberAsync (long messageNumber, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            var r = await AssureOkAsync (
                            "FETCH {0} (UID BODY.PEEK[HEADER])",
                            messageNumber,
                            cancel);

            return new FetchResponseParser (r).GetHeaders ();
        }

        /// <summary>
        /// Gets headers of specified messages.
        /// </summary>
        /// <param name="uids">List of unique IDs</param>
        public async Task<List<MessageData>> PeekHeadersByUIDAsync (List<long> uids, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if (uids.Count == 0)
                return new List<MessageData>();

            var r = await AssureOkAsync (
                            "UID FETCH {0} (UID BODY.PEEK[HEADER])",
                            new SequenceSet (uids).ToImapString (),
                            cancel);

            return new FetchResponseParser (r).GetMessages();
        }

        /// <summary>
        /// Gets headers of specified messages.
        /// </summary>
        /// <param name="messageNumbers">List of message numbers</param>
        public async Task<List<MessageData>> PeekHeadersByNumberAsync (List<long> messageNumbers, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if (messageNumbers.Count == 0)
                return new List<MessageData>();

            var r = await AssureOkAsync (
                            "FETCH {0} (UID BODY.PEEK[HEADER])",
                            new SequenceSet (messageNumbers).ToImapString (),
                            cancel);

            return new FetchResponseParser (r).GetMessages();
        }

        #endregion

        #region GetSpecificHeaders

        /// <summary>
        /// Gets headers of specified message.
        /// </summary>
        /// <param name="uid">Unique ID</param>
        public async Task<MessageData> GetSpecificHeadersByUIDAsync (long uid, string[] headers, CancellationToken cancel = default)
        {
            var list = await GetSpecificHeadersByUIDAsync (new List<long> {uid}, headers, cancel);
            if (list.Count == 0)
                return null;

            return list [0];
        }

        /// <summary>
        /// Gets headers of specified message.
        /// </summary>
        /// <param name="messageNumber">Message number</param>
        public async Task<MessageData> GetSpecificHeadersByNumberAsync (long messageNumber, string[] headers, CancellationToken cancel = default)
        {
            var list = await GetSpecificHeadersByNumberAsync (new List<long> {messageNumber}, headers, cancel);
            if (list.Count == 0)
                return null;

            return list [0];
        }

        /// <summary>
        /// Gets headers of specified messages.
        /// </summary>
        /// <param name="uids">List of unique IDs</param>
        public async Task<List<MessageData>> GetSpecificHeadersByUIDAsync (List<long> uids, string[] headers, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if ((uids.Count == 0) || (headers.Length == 0))
                return new List<MessageData>();

            var headersAsString = string.Join (" ", SanitizeHeaderNames (headers)).ToUpper ();

            var r = await AssureOkAsync (
                            "UID FETCH {0} (UID BODY[HEADER.FIELDS ({1})])",
                            new SequenceSet (uids).ToImapString (),
                            headersAsString,
                            cancel);

            return new FetchResponseParser (r).GetSpecificHeaders (headersAsString);
        }

        /// <summary>
        /// Gets headers of specified messages.
        /// </summary>
        /// <param name="messageNumbers">List of message numbers</param>
        public async Task<List<MessageData>> GetSpecificHeadersByNumberAsync (List<long> messageNumbers, string[] headers, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if ((messageNumbers.Count == 0) || (headers.Length == 0))
                return new List<MessageData>();

            var headersAsString = string.Join (" ", SanitizeHeaderNames (headers)).ToUpper ();

            var r = await AssureOkAsync (
                            "FETCH {0} (UID BODY[HEADER.FIELDS ({1})])",
                            new SequenceSet (messageNumbers).ToImapString (),
                            headersAsString,
                            cancel);

            return new FetchResponseParser (r).GetSpecificHeaders (headersAsString);
        }

        #endregion

        #region PeekSpecificHeaders

        /// <summary>
        /// Gets headers of specified message. This does not set message state to seen.
        /// </summary>
        /// <param name="uid">Unique ID</param>
        public async Task<MessageData> PeekSpecificHeadersByUIDAsync (long uid, string[] headers, CancellationToken cancel = default)
        {
            var list = await PeekSpecificHeadersByUIDAsync (new List<long> {uid}, headers, cancel);
            if (list.Count == 0)
                return null;

            return list [0];
        }

        /// <summary>
        /// Gets headers of specified message. This does not set message state to seen.
        /// </summary>
        /// <param name="messageNumber">Message number</param>
        public async Task<MessageData> PeekSpecificHeadersByNumberAsync (long messageNumber, string[] headers, CancellationToken cancel = default)
        {
            var list = await PeekSpecificHeadersByNumberAsync (new List<long> {messageNumber}, headers, cancel);
            if (list.Count == 0)
                return null;

            return list [0];
        }

        /// <summary>
        /// Gets headers of specified messages. This does not set message state to seen.
        /// </summary>
        /// <param name="uids">List of unique IDs</param>
        public async Task<List<MessageData>> PeekSpecificHeadersByUIDAsync (List<long> uids, string[] headers, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if ((uids.Count == 0) || (headers.Length == 0))
                return new List<MessageData>();

            var headersAsString = string.Join (" ", SanitizeHeaderNames (headers)).ToUpper ();

            var r = await AssureOkAsync (
                            "UID FETCH {0} (UID BODY.PEEK[HEADER.FIELDS ({1})])",
                            new SequenceSet (uids).ToImapString (),
                            headersAsString,
                            cancel);

            return new FetchResponseParser (r).GetSpecificHeaders (headersAsString);
        }

        /// <summary>
        /// Gets headers of specified messages. This does not set message state to seen.
        /// </summary>
        /// <param name="messageNumbers">List of message numbers</param>
        public async Task<List<MessageData>> PeekSpecificHeadersByNumberAsync (List<long> messageNumbers, string[] headers, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if ((messageNumbers.Count == 0) || (headers.Length == 0))
                return new List<MessageData>();

            var headersAsString = string.Join (" ", SanitizeHeaderNames (headers)).ToUpper ();

            var r = await AssureOkAsync (
                            "FETCH {0} (UID BODY.PEEK[HEADER.FIELDS ({1})])",
                            new SequenceSet (messageNumbers).ToImapString (),
                            headersAsString,
                            cancel);

            return new FetchResponseParser (r).GetSpecificHeaders (headersAsString);
        }

        /// <summary>
        /// Keeps only characters that are valid in an IMAP header field name.
        /// </summary>
        private static IEnumerable<string> SanitizeHeaderNames (string[] headers)
        {
            foreach (var header in headers)
            {
                if (header == null)
                    continue;

                var builder = new StringBuilder ();
                foreach (var c in header)
                {
                    if (c > ' ' && c < 127 && "():{%*\"\\]".IndexOf (c) < 0)
                        builder.Append (c);
                }

                if (builder.Length > 0)
                    yield return builder.ToString ();
            }
        }

        #endregion

        #region GetMessage

        /// <summary>
        /// Gets message with specified UID.
        /// </summary>
        /// <returns>Raw email as ByteArray</returns>
        public async Task<byte[]> GetMessageByUIDAsync (long uid, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            var r = await AssureOkAsync (
                            "UID FETCH {0} (UID BODY[])",
                            uid,
                            cancel);

            return new FetchResponseParser (r).GetEml ();
        }

        /// <summary>
        /// Gets message with specified message number.
        /// </summary>
        /// <returns>Raw email as ByteArray</returns>
        public async Task<byte[]> GetMessageByNumberAsync (long messageNumber, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            var r = await AssureOkAsync (
                            "FETCH {0} (UID BODY[])",
                            messageNumber,
                            cancel);

            return new FetchResponseParser (r).GetEml ();
        }

        #endregion

        #region PeekMessage

        /// <summary>
        /// Gets message with specified UID.
        /// </summary>
        /// <returns>Raw email as ByteArray</returns>
        public async Task<byte[]> PeekMessageByUIDAsync (long uid, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            var r = await AssureOkAsync (
                            "UID FETCH {0} (UID BODY.PEEK[])",
                            uid,
                            cancel);

            return new FetchResponseParser (r).GetEml ();
        }

        /// <summary>
        /// Gets message with specified message number.
        /// </summary>
        /// <returns>Raw email as ByteArray</returns>
        public async Task<byte[]> PeekMessageByNumberAsync (long messageNumber, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            var r = await AssureOkAsync (
                            "FETCH {0} (UID BODY.PEEK[])",
                            messageNumber,
                            cancel);

            return new FetchResponseParser (r).GetEml ();
        }

        #endregion

        #region GetMessageInfo

        /// <summary>
        /// Gets basic info about specified message.
        /// </summary>
        public async Task<MessageInfo> GetMessageInfoByUIDAsync (long uid, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            var response  = await FetchMessageInfoByUidAsync (new SequenceSet(uid), cancel);
            var responses = response.GetMessage(MessageKey.ForUid(uid));

            return responses;
        }

        /// <summary>
        /// Gets basic info about specified message.
        /// </summary>
        public async Task<MessageInfo> GetMessageInfoByNumberAsync (long messageNumber, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            var response  = await FetchMessageInfoByNumberAsync(new SequenceSet(messageNumber), cancel);
            var responses = response.GetMessage(MessageKey.ForNumber(messageNumber));

            return responses;
        }

        /// <summary>
        /// Gets basic info about specified messages.
        /// </summary>
        public Task<List<MessageInfo>> GetMessageInfoByUIDAsync(List<long> uids, CancellationToken cancel = default)
        {
            return GetMessageInfoByUIDAsync(new SequenceSet(uids), cancel);
        }

        /// <summary>
        /// Gets basic info about specified messages.
        /// </summary>
        public async Task<List<MessageInfo>> GetMessageInfoByUIDAsync(SequenceSet sequence, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if (sequence.IsEmpty)
                return new List<MessageInfo>();

            var response = await FetchMessageInfoByUidAsync(sequence, cancel);

            var responses = response.GetByUid();

            return responses;
        }

        /// <summary>
        /// Gets basic info about specified messages.
        /// </summary>
        public Task<List<MessageInfo>> GetMessageInfoByNumberAsync(List<long> messageNumbers, CancellationToken cancel = default)
        {
            return GetMessageInfoByNumberAsync(new SequenceSet(messageNumbers), cancel);
        }

        /// <summary>
        /// Gets basic info about specified messages.
        /// </summary>
        public async Task<List<MessageInfo>> GetMessageInfoByNumberAsync(SequenceSet sequence, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if (sequence.IsEmpty)
                return new List<MessageInfo>();

            var response = await FetchMessageInfoByNumberAsync(sequence, cancel);

            var responses = response.GetByNumber();

            return responses;
        }

        #endregion

        #region GetEnvelope

        /// <summary>
        /// Gets envelope of specified message.
        /// </summary>
        /// <param name="uid">Unique ID</param>
        public async Task<Envelope> GetEnvelopeByUIDAsync (long uid, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            var response  = await FetchEnvelopeByUidAsync(new SequenceSet(uid), cancel);
            var responses = new EnvelopeParser(response).Find(MessageKey.ForUid(uid));

            return responses;
        }

        /// <summary>
        /// Gets envelope of specified message.
        /// </summary>
        /// <param name="messageNumber">Message number</param>
        public async Task<Envelope> GetEnvelopeByNumberAsync (long messageNumber, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            var response  = await FetchEnvelopeByNumberAsync(new SequenceSet(messageNumber), cancel);
            var responses = new EnvelopeParser(response).Find(MessageKey.ForNumber(messageNumber));

            return responses;
        }

        /// <summary>
        /// Gets envelopes of specified messages.
        /// </summary>
        /// <param name="uids">List of unique IDs</param>
        public Task<List<Envelope>> GetEnvelopeByUIDAsync (List<long> uids, CancellationToken cancel = default)
        {
            return GetEnvelopeByUIDAsync (new SequenceSet (uids), cancel);
        }

        /// <summary>
        /// Gets envelopes of specified messages.
        /// </summary>
        /// <param name="sequence">Sequence set of unique IDs</param>
        public async Task<List<Envelope>> GetEnvelopeByUIDAsync (SequenceSet sequence, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if (sequence.IsEmpty)
                return new List<Envelope>();

            var response  = await FetchEnvelopeByUidAsync(sequence, cancel);
            var responses = new EnvelopeParser(response).Parse();

            return responses;
        }

        /// <summary>
        /// Gets envelopes of specified messages.
        /// </summary>
        /// <param name="messageNumbers">List of message numbers</param>
        public Task<List<Envelope>> GetEnvelopeByNumberAsync (List<long> messageNumbers, CancellationToken cancel = default)
        {
            return GetEnvelopeByNumberAsync (new SequenceSet (messageNumbers), cancel);
        }

        /// <summary>
        /// Gets envelopes of specified messages.
        /// </summary>
        /// <param name="sequence">Sequence set of message numbers</param>
        public async Task<List<Envelope>> GetEnvelopeByNumberAsync (SequenceSet sequence, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if (sequence.IsEmpty)
                return new List<Envelope>();

            var response  = await FetchEnvelopeByNumberAsync(sequence, cancel);
            var responses = new EnvelopeParser(response).Parse();

            return responses;
        }

        private Task<ImapResponse> FetchEnvelopeByUidAsync(
            SequenceSet sequence,
            CancellationToken cancel = default
        ) {
            return AssureOkAsync(
                (EncodedStrings.Decode ("")),
                sequence.ToImapString (),
                GetExtraFetchItems (),
                cancel);
        }

        private Task<ImapResponse> FetchEnvelopeByNumberAsync(
            SequenceSet sequence,
            CancellationToken cancel = default
        ) {
            return AssureOkAsync(
                (EncodedStrings.Decode ("")),
                sequence.ToImapString (),
                GetExtraFetchItems (),
                cancel);
        }

        #endregion

        #region GetBodyStructure

        /// <summary>
        /// Gets body structure of specified message.
        /// </summary>
        public async Task<BodyStructure> GetBodyStructureByUIDAsync (long uid, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            var response  = await FetchBodyStructureByUidAsync(new SequenceSet (uid), cancel);

            return new BodyStructureParser (
                response,
                _identity).Find(MessageKey.ForUid(uid));
        }

        /// <summary>
        /// Gets body structure of specified message.
        /// </summary>
        public async Task<BodyStructure> GetBodyStructureByNumberAsync (long messageNumber, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            var response  = await FetchBodyStructureByNumberAsync(new SequenceSet(messageNumber), cancel);

            return new BodyStructureParser (
                response,
                _identity).Find(MessageKey.ForNumber(messageNumber));
        }

        /// <summary>
        /// Gets body structures of specified message.
        /// </summary>
        public Task<List<BodyStructure>> GetBodyStructureByUIDAsync (List<long> uids, CancellationToken cancel = default)
        {
            return GetBodyStructureByUIDAsync (new SequenceSet (uids), cancel);
        }

        /// <summary>
        /// Gets body structures of specified message.
        /// </summary>
        public async Task<List<BodyStructure>> GetBodyStructureByUIDAsync (SequenceSet sequence, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if (sequence.IsEmpty)
                return new List<BodyStructure>();

            var response  = await FetchBodyStructureByUidAsync(sequence, cancel);

            return new BodyStructureParser (
                response,
                _identity).Parse ();
        }

        /// <summary>
        /// Gets body structures of specified message.
        /// </summary>
        public Task<List<BodyStructure>> GetBodyStructureByNumberAsync (List<long> messageNumbers, CancellationToken cancel = default)
        {
            return GetBodyStructureByNumberAsync(new SequenceSet(messageNumbers), cancel);
        }

        /// <summary>
        /// Gets body structures of specified message.
        /// </summary>
        public async Task<List<BodyStructure>> GetBodyStructureByNumberAsync (SequenceSet sequence, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if (sequence.IsEmpty)
                return new List<BodyStructure>();

            var response  = await FetchBodyStructureByNumberAsync(sequence, cancel);

            return new BodyStructureParser (
                response,
                _identity).Parse ();
        }

        private Task<ImapResponse> FetchBodyStructureByUidAsync (
            SequenceSet sequence,
            CancellationToken cancel = default
        ) {
            return AssureOkAsync(
                 (EncodedStrings.Decode ("OW4QnL/XOliZXxxnfQT60VF14cwNM8yQAYgzqhazl5zoogTGJJ32TTVh5rL/v5Ev")),
                 sequence.ToImapString (),
                 cancel);
        }

        private Task<ImapResponse> FetchBodyStructureByNumberAsync (
            SequenceSet sequence,
            CancellationToken cancel = default
        ) {
            return AssureOkAsync(
                 (EncodedStrings.Decode ("")),
                 sequence.ToImapString (),
                 cancel);
        }

        #endregion

        #region Fetch

        /// <summary>
        /// Gets complete Mime Structure headers for specified part.
        /// </summary>
        public Task<byte[]> GetHeadersByUIDAsync (MimeStructure structure, CancellationToken cancel = default)
        {
            return new PartFetcher (this).GetHeadersAsync (structure, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure headers for specified part.
        /// </summary>
        public Task<byte[]> GetHeadersByNumberAsync (MimeStructure structure, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                IdType = FetchIdType.MessageNumber
            }.GetHeadersAsync (structure, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure headers for specified part. Does not set message state to seen.
        /// </summary>
        public Task<byte[]> PeekHeadersByUIDAsync (MimeStructure structure, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                Peek = true,
            }.GetHeadersAsync (structure, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure headers for specified part. Does not set message state to seen.
        /// </summary>
        public Task<byte[]> PeekHeadersByNumberAsync (MimeStructure structure, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                Peek = true,
                IdType = FetchIdType.MessageNumber
            }.GetHeadersAsync (structure, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure data for specified part.
        /// </summary>
        public Task<byte[]> GetDataByUIDAsync (MimeStructure structure, CancellationToken cancel = default)
        {
            return new PartFetcher (this).GetDataAsync(structure, cancel);
        }

        /// <summary>
        /// Gets Mime Structure data (specified amount) for specified part.
        /// </summary>
        public Task<byte[]> GetDataByUIDAsync (MimeStructure structure, long count, CancellationToken cancel = default)
        {
            return new PartFetcher (this).GetDataPartAsync (structure, count, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure data for specified parts.
        /// </summary>
        public Task GetDataByUIDAsync (List<MimeStructure> structures, CancellationToken cancel = default)
        {
            return new PartFetcher (this).GetDataListAsync (structures, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure data for specified part.
        /// </summary>
        public Task<byte[]> GetDataByNumberAsync (MimeStructure structure, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                IdType = FetchIdType.MessageNumber
            }.GetDataAsync(structure, cancel);
        }

        /// <summary>
        /// Gets Mime Structure data (specified amount) for specified part.
        /// </summary>
        public Task<byte[]> GetDataByNumberAsync (MimeStructure structure, long count, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                IdType = FetchIdType.MessageNumber
            }.GetDataPartAsync (structure, count, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure data for specified parts.
        /// </summary>
        public Task GetDataByNumberAsync (List<MimeStructure> structures, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                IdType = FetchIdType.MessageNumber
            }.GetDataListAsync (structures, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure text for specified part.
        /// </summary>
        public Task<string> GetTextByUIDAsync (MimeTextStructure structure, CancellationToken cancel = default)
        {
            return new PartFetcher (this).GetTextAsync (structure, cancel);
        }

        /// <summary>
        /// Gets Mime Structure text (specified amount of bytes) for specified part.
        /// </summary>
        public Task<string> GetTextByUIDAsync (MimeTextStructure structure, long count, CancellationToken cancel = default)
        {
            return new PartFetcher (this).GetTextPartAsync (structure, count, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure data for specified parts.
        /// </summary>
        public Task GetTextByUIDAsync (List<MimeTextStructure> structures, CancellationToken cancel = default)
        {
            return GetDataByUIDAsync (ListConverter.Cast<MimeTextStructure, MimeStructure> (structures), cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure text for specified part.
        /// </summary>
        public Task<string> GetTextByNumberAsync (MimeTextStructure structure, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                IdType = FetchIdType.MessageNumber
            }.GetTextAsync (structure, cancel);
        }

        /// <summary>
        /// Gets Mime Structure text (specified amount of bytes) for specified part.
        /// </summary>
        public Task<string> GetTextByNumberAsync (MimeTextStructure structure, long count, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                IdType = FetchIdType.MessageNumber
            }.GetTextPartAsync (structure, count, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure data for specified parts.
        /// </summary>
        public Task GetTextByNumberAsync (List<MimeTextStructure> structures, CancellationToken cancel = default)
        {
            return GetDataByNumberAsync (ListConverter.Cast<MimeTextStructure, MimeStructure> (structures), cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure data for specified part. Does not set message state to seen.
        /// </summary>
        public Task<byte[]> PeekDataByUIDAsync (MimeStructure structure, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                Peek = true
            }.GetDataAsync(structure, cancel);
        }

        /// <summary>
        /// Gets Mime Structure data (specified amount) for specified part. Does not set message state to seen.
        /// </summary>
        public Task<byte[]> PeekDataByUIDAsync (MimeStructure structure, long count, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                Peek = true
            }.GetDataPartAsync (structure, count, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure data for specified parts. Does not set message state to seen.
        /// </summary>
        public Task PeekDataByUIDAsync (List<MimeStructure> structures, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                Peek = true
            }.GetDataListAsync (structures, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure data for specified part. Does not set message state to seen.
        /// </summary>
        public Task<byte[]> PeekDataByNumberAsync (MimeStructure structure, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                Peek = true,
                IdType = FetchIdType.MessageNumber
            }.GetDataAsync(structure, cancel);
        }

        /// <summary>
        /// Gets Mime Structure data (specified amount) for specified part. Does not set message state to seen.
        /// </summary>
        public Task<byte[]> PeekDataByNumberAsync (MimeStructure structure, long count, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                Peek = true,
                IdType = FetchIdType.MessageNumber
            }.GetDataPartAsync (structure, count, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure data for specified parts. Does not set message state to seen.
        /// </summary>
        public Task PeekDataByNumberAsync (List<MimeStructure> structures, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                Peek = true,
                IdType = FetchIdType.MessageNumber
            }.GetDataListAsync (structures, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure text for specified part. Does not set message state to seen.
        /// </summary>
        public Task<string> PeekTextByUIDAsync (MimeTextStructure structure, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                Peek = true
            }.GetTextAsync (structure, cancel);
        }

        /// <summary>
        /// Gets Mime Structure text (specified amount of bytes) for specified part. Does not set message state to seen.
        /// </summary>
        public Task<string> PeekTextByUIDAsync (MimeTextStructure structure, long count, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                Peek = true
            }.GetTextPartAsync (structure, count, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure data for specified parts. Does not set message state to seen.
        /// </summary>
        public Task PeekTextByUIDAsync (List<MimeTextStructure> structures, CancellationToken cancel = default)
        {
            return PeekDataByUIDAsync (ListConverter.Cast<MimeTextStructure, MimeStructure> (structures), cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure text for specified part. Does not set message state to seen.
        /// </summary>
        public Task<string> PeekTextByNumberAsync (MimeTextStructure structure, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                Peek = true,
                IdType = FetchIdType.MessageNumber
            }.GetTextAsync (structure, cancel);
        }

        /// <summary>
        /// Gets Mime Structure text (specified amount of bytes) for specified part. Does not set message state to seen.
        /// </summary>
        public Task<string> PeekTextByNumberAsync (MimeTextStructure structure, long count, CancellationToken cancel = default)
        {
            return new PartFetcher (this)
            {
                Peek = true,
                IdType = FetchIdType.MessageNumber
            }.GetTextPartAsync (structure, count, cancel);
        }

        /// <summary>
        /// Gets complete Mime Structure data for specified parts. Does not set message state to seen.
        /// </summary>
        public Task PeekTextByNumberAsync (List<MimeTextStructure> structures, CancellationToken cancel = default)
        {
            return PeekDataByNumberAsync (ListConverter.Cast<MimeTextStructure, MimeStructure> (structures), cancel);
        }

        #endregion

        #region GetFlags

        /// <summary>
        /// Gets flags of specified email.
        /// </summary>
        /// <param name="uid">Unique ID</param>
        public async Task<List<Flag>> GetFlagsByUIDAsync (long uid, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            var response  = await FetchFlagsByUidAsync(new SequenceSet(uid), cancel);
            var responses = response.GetFlags(MessageKey.ForUid(uid));

            return responses;
        }

        /// <summary>
        /// Gets flags of specified email.
        /// </summary>
        /// <param name="messageNumber">Message number</param>
        public async Task<List<Flag>> GetFlagsByNumberAsync (long messageNumber, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            var response  = await FetchFlagsByNumberAsync(new SequenceSet(messageNumber), cancel);
            var responses = response.GetFlags(MessageKey.ForNumber(messageNumber));

            return responses;
        }

        /// <summary>
        /// Gets flags of specified emails.
        /// </summary>
        /// <param name="uids">List of unique IDs</param>
        public Task<List<MessageFlags>> GetFlagsByUIDAsync(List<long> uids, CancellationToken cancel = default)
        {
            return GetFlagsByUIDAsync(new SequenceSet(uids), cancel);
        }

        /// <summary>
        /// Gets flags of specified emails.
        /// </summary>
        /// <param name="sequence">Sequence set of unique IDs</param>
        public async Task<List<MessageFlags>> GetFlagsByUIDAsync(SequenceSet sequence, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if (sequence.IsEmpty)
                return new List<MessageFlags>();

            var response  = await FetchFlagsByUidAsync(sequence, cancel);
            var responses = response.GetFlags();

            return responses;
        }

        /// <summary>
        /// Gets flags of specified emails.
        /// </summary>
        /// <param name="messageNumbers">List of message numbers</param>
        public Task<List<MessageFlags>> GetFlagsByNumberAsync (List<long> messageNumbers, CancellationToken cancel = default)
        {
            return GetFlagsByNumberAsync(new SequenceSet(messageNumbers), cancel);
        }

        /// <summary>
        /// Gets flags of specified emails.
        /// </summary>
        /// <param name="sequence">Sequence set of message numbers</param>
        public async Task<List<MessageFlags>> GetFlagsByNumberAsync (SequenceSet sequence, CancellationToken cancel = default)
        {
            EnsureFolderSelected();

            if (sequence.IsEmpty)
                return new List<MessageFlags>();

            var response  = await FetchFlagsByNumberAsync(sequence, cancel);
            var responses = response.GetFlags();

            return responses;
        }

        #endregion

        #region SetFlags

        /// <summary>
        /// Sets flag of specified email.
        /// </summary>
        /// <param name="uid">Unique ID of specified email</param>
        /// <param name="flag">Flag to set</param>
        public async Task<List<Flag>> FlagMessageByUIDAsync (long uid, Flag flag, CancellationToken cancel = default)
        {
            EnsureFolderSelected();
            Flag.EnsureValid (flag);

            var response  = await StoreFlagByUidAsync(new SequenceSet(uid), false, flag, cancel);
            var responses = new FlagsResponse(response).GetFlags(MessageKey.ForUid(uid));

            return responses;
        }

        /// <summary>
        /// Sets flag of specified email.
        /// </summary>
        /// <param name="messageNumber">Message number of specified email</param>
        /// <param name="flag">Flag to set</param>
        public async Task<List<Flag>> FlagMessageByNumberAsync (long messageNumber, Flag flag, CancellationToken cancel = default)
        {
            EnsureFolderSelected();
            Flag.EnsureValid (flag);

            var response  = await StoreFlagByNumberAsync(new SequenceSet(messageNumber), false, flag, cancel);
            var responses = new FlagsResponse(response).GetFlags(MessageKey.ForNumber(messageNumber));

            return responses;
        }

        /// <summary>
        /// Sets flag of specified emails.
        /// </summary>
        /// <param name="uids">List of unique IDs</param>
        /// <param name="flag">Flag to set</param>
        public Task<List<MessageFlags>> FlagMessageByUIDAsync(List<long> uids, Flag flag, CancellationToken cancel = default)
        {
            return StoreFlagsByUidListAsync(uids, false, flag, cancel);
        }
        #endregion
    }
}
