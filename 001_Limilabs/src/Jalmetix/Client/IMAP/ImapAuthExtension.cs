/////////////////////////////////////////////////////////////////////
//  Implementation reference: http://tools.ietf.org/html/rfc1731   //
/////////////////////////////////////////////////////////////////////
namespace Limilabs.Client.IMAP
{
	/// <summary>
	/// Denotes that the server supports AUTHENTICATE command
	/// </summary>
	public class ImapAuthExtension : ImapExtension
	{
	    private ImapAuthenticationMethod method;

	    /// <summary>
	    /// Shares the "AUTH" name with ImapExtension.Auth, which is an instance of this class.
	    /// </summary>
	    internal ImapAuthExtension() : base("AUTH")
		{
		}

		/// <summary>
		/// Specifies n AUTHENTICATE method supported by the server
		/// </summary>
	    public ImapAuthenticationMethod Method
	    {
	        get { return method; }
	        set { method = value; }
	    }

	    /// <summary>
	    /// Wraps any name the server sent, so Method may hold a name outside the static list.
	    /// </summary>
	    internal override void ParseValue(string value)
		{
			Method = new ImapAuthenticationMethod(value);
		}
	}
}
