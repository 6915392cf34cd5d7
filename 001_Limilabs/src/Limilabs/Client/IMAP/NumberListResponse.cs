/*
 * Collects numbers from every data line tagged with the constructor's keyword. Each line is split
 * into items, and items whose value is empty or does not parse as a long are skipped, so items 2,
 * 84 and 882 give 2, 84, 882 in response order. GetList is virtual so that subclasses can reorder
 * the result.
 */
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    class NumberListResponse : UntaggedResponse
    {
        readonly ResponseKeyword _keyword;

        public NumberListResponse(ImapResponse response, ResponseKeyword keyword) : base(response)
        {
            this._keyword = keyword;
        }

        public virtual List<long> GetList()
        {
            List<long> numbers = new List<long>();

            foreach (ResponseLine line in this.GetData(this._keyword))
            {
                foreach (ParsedItem item in new ItemParser(line).Parse())
                {
                    string value = item.Value;
                    long number;
                    if (!string.IsNullOrEmpty(value) && long.TryParse(value, out number))
                    {
                        numbers.Add(number);
                    }
                }
            }

            return numbers;
        }
	}
}
