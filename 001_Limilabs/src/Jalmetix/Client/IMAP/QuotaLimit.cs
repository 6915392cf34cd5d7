namespace Limilabs.Client.IMAP
{
	/// <summary>
	/// Holds the high-level information about per-domain Quota Limit
	/// </summary>
	public class QuotaLimit
	{
	    private string name;
	    private long current;
	    private long maximum;

		/// <summary>
		/// Current and Maximum stay 0 until Quota.Parse sets them, so 0 can also mean the value was
		/// not reported.
		/// </summary>
		internal QuotaLimit(string name)
		{
			Name = name;
		}

		/// <summary>
		/// Name of the domain
		/// </summary>
	    public string Name
	    {
	        get { return name; }
	        private set { name = value; }
	    }

		/// <summary>
		/// Current value of the limit
		/// </summary>
        public long Current
        {
            get { return current; }
            internal set { current = value; }
        }

		/// <summary>
		/// Maximum value of the limit
		/// </summary>
	    public long Maximum
	    {
	        get { return maximum; }
            internal set { maximum = value; }
	    }
	}
}
