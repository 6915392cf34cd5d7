/*
 * Base for responses that read untagged data lines. The constructor encodes a separator and a
 * prefix with the response's encoding. GetData splits each data line into at most three parts on
 * that separator. It keeps the remainder of each line whose first part equals the prefix and whose
 * second part matches the requested keyword. GetLastData returns the last such remainder, or null
 * when none matched.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    abstract class UntaggedResponse
    {
        readonly byte[] _separator;
        readonly byte[] _prefix;
        readonly ImapResponse _response;

        protected bool Utf8Enabled
        {
			get { return this._response.Utf8Enabled; }
		}

        protected UntaggedResponse(ImapResponse response)
        {
            this._response = response;

			this._separator = this._response.Encoding.GetBytes(Strings.Get(@""));
			this._prefix = this._response.Encoding.GetBytes(Strings.Get(@""));
        }

        internal List<ResponseLine> GetData(ResponseKeyword fetchType)
        {
            List<ResponseLine> items = new List<ResponseLine>();

            foreach (ResponseLine line in this._response.DataLines)
            {
                // The limit of three leaves separators inside the data intact. A line with nothing
                // after the keyword has only two parts, so it is skipped.
                List<ResponseLine> words = line.Split(_separator, 3);
                if (this.IsMatch(words, fetchType))
                {
                    items.Add(words[2]);
                }
            }

            return items;
        }

        internal ResponseLine GetLastData(ResponseKeyword fetchType)
        {
			List<ResponseLine> items = this.GetData(fetchType);
			if (items.Count == 0) return null;

			//THUNDERBIRD: "UIDFETCH 77191 (UID FLAGS RFC822.HEADER BODY.PEEK[3])" returns TWO items!
			//Last one seems to be correct.
			return items[items.Count - 1];
        }


		bool IsMatch(List<ResponseLine> list, ResponseKeyword type)
		{
			return
				list.Count == 3 &&
				list[0].IsEqualTo(_prefix) &&
				list[1].Matches(type);
		}
    }
}
