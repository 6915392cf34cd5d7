namespace Limilabs.Client.IMAP
{
	using System.Collections.Generic;

	/// <summary>
	/// Holds the high-level information about the Quota settings
	/// </summary>
	public class Quota
	{
	    private string name;
	    private List<QuotaLimit> limits;

		internal Quota()
		{
			Limits = new List<QuotaLimit>();
		}

		/// <summary>
		/// Name of the quota domain
		/// </summary>
	    public string Name
	    {
	        get { return name; }
	        private set { name = value; }
	    }

		/// <summary>
		/// List of all the quota limits
		/// </summary>
        public List<QuotaLimit> Limits
        {
		    get { return limits; }
		    private set { limits = value; }
		}

		/// <summary>
		/// Storage Domain
		/// </summary>
		public QuotaLimit Storage
		{
			get { return GetLimit("STORAGE"); }
		}

		/// <summary>
		/// Message Domain
		/// </summary>
		public QuotaLimit Message
		{
			get { return GetLimit("MESSAGE"); }
		}

		/// <summary>
		/// Matches the exact, case-sensitive name. Returns null when the server reported no such
		/// resource.
		/// </summary>
		private QuotaLimit GetLimit(string limitType)
		{
			return Limits.Find(l => l.Name == limitType);
		}

		/// <summary>
		/// Expects the quota root name first, then one node per resource shaped as (name [current
		/// [maximum]]).
		/// </summary>
		internal static Quota Parse(string response)
		{
			Quota result = new Quota();

			List<TokenPart> nodes = TokenPart.ParseList(response);

		    // An empty node list throws here.
		    result.Name = nodes[0].GetString();

			for (int i = 1; i < nodes.Count; i++)
			{
				// Nodes with no children carry no resource name and are skipped.
				if (nodes[i].GetParts().Count == 0) continue;

				string name = nodes[i].GetString(0);
			    
                //////////////////////////////////////////////// 1
				QuotaLimit limit = new QuotaLimit(name);
                // (it can be only a definition without any limits)

				if (nodes[i].GetParts().Count > 1)
				{
			        //////////////////////////////////////////////// 2
                    limit.Current = long.Parse(nodes[i].GetString(1));

			        // With only a name, Current and Maximum stay 0; with one value, Maximum stays
			        // 0. Non-numeric values make long.Parse throw.
			        if (nodes[i].GetParts().Count > 2)
				    {
			            //////////////////////////////////////////////// 3
				        limit.Maximum = long.Parse(nodes[i].GetString(2));
				    }
				}

			    result.Limits.Add(limit);
			}

			return result;
		}
	}
}
