/*
 * Turns the tuples of a FETCH response into BodyStructure objects, each marked extended or not
 * from the format chosen at construction. Tuples whose data fails to parse are dropped. Find
 * parses the whole response again and returns the entry whose message number and UID equal the
 * requested key, or else the result of CollectionUtil.SingleOrNull on the parsed list.
 */
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    class BodyStructureParser : FetchResponseParser
    {
        readonly BodyStructureFormat _format;

        public BodyStructureParser(ImapResponse response) : this(response, BodyStructureFormat.Default)
        {
        }

        public BodyStructureParser(ImapResponse response, BodyStructureFormat format) : base(response)
        {
            _format = format;
        }

        /// <summary>
        /// For the server the client talks to; no server identity asks for the extended format.
        /// </summary>
        public BodyStructureParser(ImapResponse response, ImapIdentity identity) : this(response, BodyStructureFormat.Default)
        {
        }

        public List<BodyStructure> Parse()
        {
            var actual = new List<BodyStructure>();

            var resultList = base.ParseTuples();
            foreach (var it in resultList)
            {
                var bodyStructure = new BodyStructure(it.MessageNumber, it.Uid)
                {
                    IsExtendedFormat = IsExtended(_format)
                };

                // BodyStructure.Parse reports failure by returning false, so tuples it cannot read
                // are left out of the result instead of being added half-filled.
                if (bodyStructure.Parse(it.Data))
                {
                    actual.Add(bodyStructure);
                }
            }

            return actual;
        }

        public BodyStructure Find(MessageKey id)
        {
            var desired = id;

            // Find calls Parse on every call, so each lookup parses the whole response again.
            var resultList = Parse();

            var result = resultList.Find(x => new MessageKey(x.MessageNumber, x.UID) == desired);
            if (result == null) result = CollectionUtil.SingleOrNull( resultList );
            return result;
        }

        internal static bool IsExtended(BodyStructureFormat format)
        {
            if (format == BodyStructureFormat.Extended)
            {
                return true;
            }
            return false;
        }
    }
}
