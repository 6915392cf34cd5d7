///////////////////////////////////////////////////////////////////
//  Implementation reference: http://tools.ietf.org/html/rfc5256 //
///////////////////////////////////////////////////////////////////
namespace Limilabs.Client.IMAP
{
	/// <summary>
	/// Denotes that server supports SORT commands
	/// </summary>
    public class ImapSortExtension : ImapExtension
	{
	    private string version;

		internal ImapSortExtension() : base("SORT")
		{
		}

		/// <summary>
		/// Version of the SORT command supported by the server
		/// </summary>
	    public string Version
	    {
	        get { return version; }
	        set { version = value; }
	    }

	    /// <summary>
	    /// Keeps the raw value after the SORT name as Version, stored exactly as given.
	    /// </summary>
	    internal override void ParseValue(string value)
		{
			Version = value;
		}
	}
}
