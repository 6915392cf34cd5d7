/*
 * Reads keyword lists in two ways: a static split of a space-separated string, and a token read of
 * the first response segment that matches a cached regex.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    class KeywordsParser : RegexResponseParser
    {
        public KeywordsParser(ImapResponse response) : base(response)
        {
        }

        public static List<string> Parse(string value)
        {
            // Only the space character separates keywords, and empty entries are removed, so runs
            // of spaces give no blank keywords and an empty string gives an empty list.
            return new List<string>(value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public List<string> ParseList()
        {
            var segment = MatchFirst(RegexCache.Get(____00._0("")));
            if( segment == null )
            {
                // Null, not an empty list, signals that no segment matched, and KeywordsReader
                // uses it to skip adding anything.
                return null;
            }

            var keywords = new List<string>();
            foreach (var token in new TokenReader( segment ).ReadAll())
            {
                keywords.Add( token.Value );
            }
            return keywords;
        }
    }
}
