/*
 * Collects keywords from one response into a KeywordsStore by trying two parsers in turn: the
 * token-based list parser first, then the regex over the raw message. store.Add is called under
 * the response tag for each result that is not null, so a response that satisfies both parsers is
 * passed to the store twice.
 */
namespace Limilabs.Client.IMAP
{
    class KeywordsReader
    {
        readonly ImapResponse _response;

        public KeywordsReader(ImapResponse response)
        {
            _response = response;
        }

        void ReadFromList(KeywordsStore store)
        {
            var parser = new KeywordsParser(_response);
            var keywords = parser.ParseList();
            if (keywords != null)
                store.Add(keywords, _response.Tag);
        }

        void ReadFromResponse(KeywordsStore store)
        {
            var parser = new KeywordsResponseParser(_response);
            var keywords = parser.Parse();
            if (keywords != null)
                store.Add(keywords, _response.Tag);
        }

        public void ReadInto(KeywordsStore store)
        {
            this.ReadFromList(store);
            // This order decides which of the two lists the store receives first.
            this.ReadFromResponse(store);
        }
    }
}
