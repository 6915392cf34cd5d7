namespace Jalmetix.Client.IMAP
{
	/// <summary>
	/// Implementation reference: http://tools.ietf.org/html/rfc3501 
	/// </summary>
	public class ImapAuthenticationMethod : Jalmetix.Mail.BasicConstant
	{
		/// <summary>
		/// Internal so the fixed set of methods comes from the static fields below;
		/// ImapAuthExtension also builds instances from whatever method name a server reports.
		/// </summary>
		internal ImapAuthenticationMethod(string source) : base(source)
		{
		}

		/// <summary>
		/// LOGIN authentication
		/// </summary>
		public static ImapAuthenticationMethod Login = new ImapAuthenticationMethod("LOGIN");
		/// <summary>
		/// PLAIN authentication
		/// </summary>
		public static ImapAuthenticationMethod Plain = new ImapAuthenticationMethod("PLAIN");
		/// <summary>
		/// CRAM-MD5 authentication
		/// </summary>
		public static ImapAuthenticationMethod CramMD5 = new ImapAuthenticationMethod("CRAM-MD5");
		/// <summary>
		/// DIGEST-MD5 authentication
		/// </summary>
		public static ImapAuthenticationMethod DigestMD5 = new ImapAuthenticationMethod("DIGEST-MD5");
		/// <summary>
		/// XOAUTH authentication
		/// </summary>
		public static ImapAuthenticationMethod XOAuth = new ImapAuthenticationMethod("XOAUTH");
		/// <summary>
		/// NTLM authentication (Exchange Server)
		/// </summary>
		public static ImapAuthenticationMethod NTLM = new ImapAuthenticationMethod("NTLM");
	}
}
