/*
 * Collects IDs from every response segment that matches a cached regex and returns them in one
 * list sorted in ascending order.
 */
using System.Collections.Generic;
using _ = __0.__00;

namespace Limilabs.Client.IMAP
{
    class SearchResultParser : RegexResponseParser
    {
        public SearchResultParser(ImapResponse response) : base(response)
        {
        }

        public List<long> Parse()
        {
            var result = new List<long>();
            var intervals = this.MatchAll(RegexCache.Get(_.__0(150)));

            foreach( var l in intervals )
            {
                var splited = new TokenReader( l ).ReadAll();
                for( int i = 0; i < splited.Count;i++ )
                {
                    // In each segment, only the token after the first fixed marker is read, as a
                    // sequence set expanded into IDs. A marker that ends the segment adds nothing.
                    if (StringUtil.AreEqual(splited[i].Value, _.__0(120)))
                    {
                        var pos = i + 1;
                        if( pos >= splited.Count ) break;

                        string range = splited[pos].Value;
                        result.AddRange( SequenceSet.Parse( range ).GetIds() );
                        break;
                    }
                }
            }
            
            // Sorting merges the IDs from several segments into one ascending list, and duplicates
            // are kept.
            result.Sort();
            return result;
        }
    }
}
