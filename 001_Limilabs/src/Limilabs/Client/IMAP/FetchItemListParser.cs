/*
 * Finds the first segment of the response that matches a cached regex, splits it into tokens and
 * turns each token value into a FetchItem.
 */
using System.Collections.Generic;
using _ = __0.__00;

namespace Limilabs.Client.IMAP
{
    class FetchItemListParser : RegexResponseParser
    {
        public FetchItemListParser(ImapResponse response) : base(response)
        {
        }

        public List<FetchItem> Parse()
        {
            var result = new List<FetchItem>();

            var segment = MatchFirst(RegexCache.Get(_.__0(150)));
            if( segment == null )
            {
                // When nothing matches, the result is an empty list and not null, unlike
                // KeywordsParser.ParseList.
                return result;
            }

            foreach (var item in new TokenReader( segment ).ReadAll())
            {
                result.Add( new FetchItem( item.Value ) );
            }

            return result;
        }
    }
}
