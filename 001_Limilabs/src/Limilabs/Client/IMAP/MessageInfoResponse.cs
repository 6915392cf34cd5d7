/*
 * Parses a fetch response into MessageInfo objects. Parse walks every fetched item and tries to
 * read an envelope, a body structure, flags and Gmail labels from it. Each piece goes into its own
 * list only when its parse succeeds, so one item may feed some lists and not others. GetByUid and
 * GetByNumber run Parse and hand the four lists to MessageInfoBuilder, which joins them by UID or
 * by number.
 */
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    class MessageInfoResponse : FetchResponse
    {
        readonly FetchOptions _fetchOptions;
        readonly GmailLabelsParser _labelsParser;
        readonly FlagsParser _flagsParser;

        public MessageInfoResponse(ImapResponse response) : this(response, FetchOptions.Default)
        {
        }

        readonly List<Envelope> _envelopes = new List<Envelope>();
        readonly List<BodyStructure> _structures = new List<BodyStructure>();
        readonly List<MessageFlags> _flags = new List<MessageFlags>();
        readonly List<GmailMessageLabels> _labels = new List<GmailMessageLabels>();

        public MessageInfoResponse(ImapResponse response, FetchOptions fetchOptions) : base(response)
        {
            this._fetchOptions = fetchOptions;

            this._labelsParser = new GmailLabelsParser(!response.Utf8Enabled);
            this._flagsParser = new FlagsParser();
        }

        public List<MessageInfo> GetByUid()
        {
            Parse();
            MessageInfoBuilder idsFromEnvelopes = new MessageInfoBuilder(_envelopes, _structures, _flags, _labels);
            return idsFromEnvelopes.BuildByUid();
        }

        public List<MessageInfo> GetByNumber()
        {
            Parse();
            MessageInfoBuilder idsFromEnvelopes = new MessageInfoBuilder(_envelopes, _structures, _flags, _labels);
            return idsFromEnvelopes.BuildByNumber();
        }

		void Parse()
		{
			foreach (FetchTuple info in base.GetItems())
			{
				long? uid = info.Uid;

				var envelope = new Envelope(info.MessageNumber) { UID = uid };
				if (envelope.Parse(info.Data))
				{
					this._envelopes.Add(envelope);
				}

				// Body structures are parsed with options derived from the constructor's fetch
				// options, which are FetchOptions.Default in the one-argument form.
				var structure = new BodyStructure(info.MessageNumber, uid) { ParseOptions = ParseOptionsConverter.FromFetchOptions(this._fetchOptions) };
				if (structure.Parse(info.Data))
				{
					this._structures.Add(structure);
				}

				var flags = new MessageFlags(info.MessageNumber) { UID = uid };
				if (this._flagsParser.Fill(flags, info.Data))
				{
					this._flags.Add(flags);
				}

				var labels = new GmailMessageLabels(info.MessageNumber) { UID = uid };
				if (this._labelsParser.Parse(labels, info.Data))
				{
					this._labels.Add(labels);
				}
			}
		}

		public MessageInfo GetMessage(MessageKey messageId)
		{
			var id = messageId;

			// A key with a UID is looked up in the UID-joined list, and any other key in the
			// number-joined one; when there is no exact match, Head() of that list is returned.
			var list = id.Uid.HasValue ? this.GetByUid() : this.GetByNumber();
			MessageInfo message = list.Find(x =>
				new MessageKey(x.MessageNumber, x.UID) == id
			) ?? list.Head();

			return message;
		}
    }
}
