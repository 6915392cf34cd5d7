/*
 * Gathers the numbers from every SEARCH line of a reply, keeping the server's order and skipping
 * untagged lines of other kinds.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// The numbers of a SEARCH reply ("* SEARCH 2 84 882"), in the server's order.
    /// </summary>
    internal class SearchResult
    {
        private readonly ImapResponse _response;

        public SearchResult(ImapResponse response)
        {
            _response = response;
        }

        public List<long> Ids()
        {
            var ids = new List<long>();
            foreach (string line in _response.Lines)
            {
                if (!line.StartsWith("* SEARCH", StringComparison.OrdinalIgnoreCase))
                    continue;
                // Substring(8) drops the eight characters of "* SEARCH". Words that are not whole
                // numbers are skipped rather than causing a failure.
                foreach (string word in line.Substring(8).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (long.TryParse(word, out long id))
                        ids.Add(id);
                }
            }
            return ids;
        }
    }
}
