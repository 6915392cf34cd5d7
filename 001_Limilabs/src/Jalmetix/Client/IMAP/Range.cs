namespace Limilabs.Client.IMAP
{
	/// <summary>
	/// Holds the start and end UID or Msg Number
	/// </summary>
	public class Range
    {
        private long? start;
        private long? end;

		/// <summary>
		/// Constructs the range
		/// </summary>
		/// <param name="start">Start of the range</param>
		/// <param name="end">End of the range</param>
		public Range(long? start, long? end)
		{
			// Neither bound is checked: start may exceed end, and two null bounds give "*:*".
			Start = start;
			End = end;
		}

		/// <summary>
		/// Start of the range (null for '*')
		/// </summary>
	    public long? Start
	    {
	        get { return start; }
	        private set { start = value; }
	    }

		/// <summary>
		/// End of the range (null for '*')
		/// </summary>
        public long? End
        {
		    get { return end; }
            private set { end = value; }
	    }

	    /// <summary>
	    /// Renders sequence-set syntax: (5, null) gives "5:*" and (null, 10) gives "*:10".
	    /// </summary>
	    internal new string ToString()
		{
			string start = (Start != null) ? Start.ToString() : "*";
			string end = (End != null) ? End.ToString() : "*";

			return string.Format("{0}:{1}", start, end);
		}

		/// <summary>
		/// Creates the range between specified values
		/// </summary>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <returns></returns>
		public static Range Create(long start, long end)
		{
			return new Range(start, end);
		}

		/// <summary>
		/// Creates the range starting with specified value
		/// </summary>
		/// <param name="start"></param>
		/// <returns></returns>
		public static Range From(long start)
		{
			return new Range(start, null);
		}

		/// <summary>
		/// Creates the range ending with specified value
		/// </summary>
		/// <param name="end"></param>
		/// <returns></returns>
		public static Range To(long end)
		{
			return new Range(null, end);
		}
	}
}
