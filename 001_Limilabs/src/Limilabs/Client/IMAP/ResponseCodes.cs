/*
 * Pulls extra response codes out of the binary status line. Every parsed item that has exactly two
 * elements, with the first matching a fixed keyword, adds the values of its second element's
 * children. When several items match, their values are concatenated in order.
 */
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    class ResponseCodes
    {
        readonly ImapResponse _response;
        public ResponseCodes(ImapResponse response)
        {
            this._response = response;
        }

		public List<string> GetCodes()
		{
			var extraCodes = new List<string>();

			var answer = new ItemParser(this._response.BinaryStatusLine);
			foreach (ParsedItem data in answer.Parse())
			{
				if (data.Elements.Count == 2 &&
				    TextHelper.AreEqual(data.Elements[0].Value, Strings.Get(@"")))
				{
					extraCodes.AddRange(data.Elements[1].Children.ConvertAll(x => x.Value));
				}
			}

			return extraCodes;
		}
    }
}
