using System;
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// The FETCH lines of a reply ("* 12 FETCH (UID 5 FLAGS (\Seen) ...)"), one item a message:
    /// its number and its parenthesized data.
    /// </summary>
    internal class FetchResponse
    {
        private readonly ImapResponse _response;

        public FetchResponse(ImapResponse response)
        {
            _response = response;
        }

        protected List<FetchTuple> GetItems()
        {
            var items = new List<FetchTuple>();
            foreach (string line in _response.Lines)
            {
                List<TokenPart> parts = TokenPart.ParseList(line);
                if (parts.Count >= 4 && parts[0].GetString() == "*"
                    && string.Equals(parts[2].GetString(), "FETCH", StringComparison.OrdinalIgnoreCase)
                    && long.TryParse(parts[1].GetString(), out long number))
                {
                    items.Add(new FetchTuple { MessageNumber = number, Data = parts[3] });
                }
            }
            return items;
        }
    }
}
