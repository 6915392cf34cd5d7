/*
 * Turns the tuples of a FETCH response into Envelope objects carrying message number and UID, and
 * keeps only those whose data parses. Find parses the response again on each call and returns the
 * entry whose message number and UID equal the requested key, or else CollectionUtil.SingleOrNull
 * of the parsed list.
 */
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    class EnvelopeParser : FetchResponseParser
    {
        public EnvelopeParser(ImapResponse response) : base(response)
        {
        }

        public List<Envelope> Parse()
        {
            var actual = new List<Envelope>();

            var resultList = base.ParseTuples();
            foreach (var it in resultList)
            {
                var envelope = new Envelope(it.MessageNumber) { UID = it.Uid };

                if (envelope.Parse(it.Data))
                {
                    actual.Add(envelope);
                }
            }

            return actual;
        }

        public Envelope Find(MessageKey id)
        {
            var desired = id;

            var resultList = Parse();

            var result = resultList.Find(x => new MessageKey(x.MessageNumber, x.UID) == desired);
            if (result == null) result = CollectionUtil.SingleOrNull(resultList);
            return result;
        }
    }
}
