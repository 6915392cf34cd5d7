namespace Limilabs.Client.IMAP
{
	using System.Collections.Generic;


	/// <summary>
	/// Holds the meta information about Server Folders
	/// </summary>
	public class Namespaces
	{
	    private List<NamespaceInfo> personal;
	    private List<NamespaceInfo> others;
	    private List<NamespaceInfo> shared;

		/// <summary>
		/// All three lists start empty and are never null, so a kind of namespace the server does
		/// not list reads as an empty list.
		/// </summary>
		internal Namespaces()
		{
			Personal = new List<NamespaceInfo>();
			Others = new List<NamespaceInfo>();
			Shared = new List<NamespaceInfo>();
		}

		/// <summary>
		/// Personal collection of the server folders
		/// </summary>
	    public List<NamespaceInfo> Personal
	    {
	        get { return personal; }
	        private set { personal = value; }
	    }

		/// <summary>
		/// Others collection of the server folders
		/// </summary>
        public List<NamespaceInfo> Others
        {
		    get { return others; }
		    private set { others = value; }
		}

		/// <summary>
		/// Shared collection of the server folders
		/// </summary>
        public List<NamespaceInfo> Shared
        {
		    get { return shared; }
		    private set { shared = value; }
		}
	}
}
