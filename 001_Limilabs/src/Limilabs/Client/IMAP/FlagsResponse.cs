/*
 * Reads flag data from a fetch response with FlagsParser. GetFlags builds one MessageFlags per
 * fetched item, carrying its number and UID, and keeps only the items whose flags part was found.
 * The keyed overload parses the whole response again and looks for the entry whose MessageKey
 * equals the given one. If none matches, it falls back to Head() of the list and returns null when
 * that is null.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    class FlagsResponse : FetchResponse
    {
        readonly FlagsParser _parser;

        public FlagsResponse(ImapResponse response) : base(response)
        {
            this._parser = new FlagsParser();
        }

        public List<MessageFlags> GetFlags()
        {
            List<MessageFlags> flags = new List<MessageFlags>();

            foreach (FetchTuple info in base.GetItems())
            {
                MessageFlags message = new MessageFlags(info.MessageNumber) { UID = info.Uid };

                if (this._parser.Fill(message, info.Data))
                {
                    flags.Add(message);
                }
            }
            return flags;
        }

        public List<Flag> GetFlags(MessageKey messageId)
        {
            var id = messageId;

            List<MessageFlags> allMessages = GetFlags();
            MessageFlags seek = allMessages.Find(x =>
                new MessageKey(x.MessageNumber, x.UID) == id
                ) ?? allMessages.Head();

            if (seek == null) return null;

            return seek.Flags;
        }
    }
}
