/*
 * Reads the numbers listed under a fixed keyword and returns them sorted ascending.
 */
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    class SortedNumberListResponse : NumberListResponse
    {
        public SortedNumberListResponse(ImapResponse response) : base(response, ResponseKeyword.Create(Strings.Get(@"AyL8OAe6UdhJSkLyr8D2XA==")))
		{
		}


		/// <summary>
		/// Sorts the new list that the base returns in place, so 9, 3, 7 come back as 3, 7, 9.
		/// </summary>
		public override System.Collections.Generic.List<long> GetList()
		{
			System.Collections.Generic.List<long> list = base.GetList();
			list.Sort();
			return list;
		}
	}
}
