////////////////////////////////////////////////////////////////////
// Implementation reference: http://tools.ietf.org/html/rfc5256   //
////////////////////////////////////////////////////////////////////
namespace Limilabs.Client.IMAP
{
	/// <summary>
	/// Specifies the order of the retrieved message
	/// </summary>
    public static class SortBy
	{
		/// <summary>
		/// Reverses the message order
		/// </summary>
		/// <param name="sorter"></param>
		/// <returns></returns>
		public static ISorter Reverse(ISorter sorter)
		{
			// Wraps any sorter, a Multiple included, and inverts its order.
			return new InverseSortQuery(sorter);
		}

		/// <summary>
		/// Defines the multiple sort criteria
		/// </summary>
		/// <param name="sorters"></param>
		/// <returns></returns>
		public static ISorter Multiple(params ISorter[] sorters)
		{
			// Array order sets priority, with the first sorter as the primary key. The array is
			// passed on unchecked, so an empty one is not rejected here.
			return new CompositeSortQuery(sorters);
		}

		/// <summary>
		/// Sorts the messages by arrival data
		/// </summary>
		/// <returns></returns>
        public static ISorter Arrival()
        {
            // Each method returns a new criterion whose name is sent as the SORT key. ARRIVAL uses
            // the server's internal date.
            return new BaseSortQuery("ARRIVAL");
        }

		/// <summary>
		/// Sorts the messages by CC value in alphabetical order
		/// </summary>
		/// <returns></returns>
        public static ISorter Cc()
        {
            return new BaseSortQuery("CC");
        }

		/// <summary>
		/// Sorts the messages by sending date
		/// </summary>
		/// <returns></returns>
	    public static ISorter Date()
	    {
            // DATE uses the message's sent date, unlike ARRIVAL.
            return new BaseSortQuery("DATE");
	    }

		/// <summary>
		/// Sorts the messages by FROM value in alphabetical order
		/// </summary>
		/// <returns></returns>
		public static ISorter From()
		{
            return new BaseSortQuery("FROM");
		}

		/// <summary>
		/// Sorts the messages by message size
		/// </summary>
		/// <returns></returns>
        public static ISorter Size()
        {
            return new BaseSortQuery("SIZE");
        }

		/// <summary>
		/// Sorts the messages by subject value
		/// </summary>
		/// <returns></returns>
		public static ISorter Subject()
		{
            return new BaseSortQuery("SUBJECT");
		}

		/// <summary>
		/// Sorts the messages by TO value in alphabetical order
		/// </summary>
		/// <returns></returns>
        public static ISorter To()
        {
            return new BaseSortQuery("TO");
        }
	}
}
