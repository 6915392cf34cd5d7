/*
 * Runs one regex over the raw response message and, when it matches, splits one captured group
 * into keywords with KeywordsParser.Parse.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;
using _ = __0.__00;

namespace Limilabs.Client.IMAP
{
    class KeywordsResponseParser
    {
        private readonly Regex _fetchKeywordsRegex = new Regex(_.__0(118));
        private readonly ImapResponse _response;


        public KeywordsResponseParser(ImapResponse response)
        {
            _response = response;
        }


        public List<string> Parse()
        {
            var keywordsMatch = _fetchKeywordsRegex.Match(_response.Message);
            if (keywordsMatch.Success == false)
            {
                // Null signals that the regex did not match, while a match whose group is empty
                // gives an empty list instead.
                return null;
            }

            return KeywordsParser.Parse(keywordsMatch.Groups[_.__0(134)].Value);
        }
    }
}
