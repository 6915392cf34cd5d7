using System;
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Reads the data of FETCH replies: the items one a message (ParseTuples), and the body
    /// sections (BODY[...]) as message data.
    /// </summary>
    internal class FetchResponseParser : FetchResponse
    {
        public FetchResponseParser(ImapResponse response) : base(response)
        {
        }

        protected List<FetchTuple> ParseTuples()
        {
            return GetItems();
        }

        /// <summary>
        /// Each message's first body section (BODY[...]), with its UID.
        /// </summary>
        public List<MessageData> GetMessages()
        {
            return GetMessages(key => key.StartsWith("BODY[", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Each message's BODY[HEADER.FIELDS (...)] section for the given field names.
        /// </summary>
        public List<MessageData> GetSpecificHeaders(string headers)
        {
            return GetMessages(key => key.StartsWith("BODY[HEADER.FIELDS (" + headers, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The first message's headers; null when the reply has none.
        /// </summary>
        public byte[] GetHeaders()
        {
            return GetMessages().Head()?.EmlData;
        }

        /// <summary>
        /// The first message's whole text; null when the reply has none.
        /// </summary>
        public byte[] GetEml()
        {
            return GetMessages().Head()?.EmlData;
        }

        private List<MessageData> GetMessages(Predicate<string> section)
        {
            var messages = new List<MessageData>();
            foreach (FetchTuple item in GetItems())
            {
                if (item.Data.GetValue(section) != null)
                    messages.Add(new MessageData(item.MessageNumber).FillInfo((ISubToken)item.Data, section));
            }
            return messages;
        }
    }
}
