/*
 * Collects the numbers from every ESEARCH line of a reply by expanding each comma-separated range
 * of the ALL value into single ids.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// The numbers of an ESEARCH reply (RFC 4731: "* ESEARCH (TAG "A1") UID ALL 1:3,7"), the
    /// ranges spelled out.
    /// </summary>
    internal class ESearchResult
    {
        private readonly ImapResponse _response;

        public ESearchResult(ImapResponse response)
        {
            _response = response;
        }

        public List<long> Ids()
        {
            var ids = new List<long>();
            foreach (string line in _response.Lines)
            {
                if (!line.StartsWith("* ESEARCH", StringComparison.OrdinalIgnoreCase))
                    continue;
                // Get searches the whole parsed line for the ALL key, and a missing key yields
                // null, which adds nothing.
                string all = TokenPart.Parse(line).Get("ALL");
                foreach (string range in (all ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] bounds = range.Split(':');
                    long first = long.Parse(bounds[0]);
                    // A bare number such as 7 has no colon and becomes the range 7:7.
                    long last = bounds.Length > 1 ? long.Parse(bounds[1]) : first;
                    // Bounds may come high to low, so 7:3 adds 3 through 7 in ascending order.
                    for (long id = Math.Min(first, last); id <= Math.Max(first, last); id++)
                        ids.Add(id);
                }
            }
            return ids;
        }
    }
}
