namespace Limilabs.Client.IMAP
{
	/// <summary>
	/// Implementation reference: http://tools.ietf.org/html/rfc3501
	/// </summary>
	public class ImapExtension : Limilabs.Mail.BasicConstant
	{
	    /// <summary>
	    /// Internal so callers use the static instances; subclasses pass their capability name
	    /// here.
	    /// </summary>
	    internal ImapExtension(string name)
            : base(name)
		{
		}

		/// <summary>
		/// Each name is the capability text the server sends, e.g. "IDLE". Plain extensions carry
		/// no value, so the base ParseValue ignores it. Sort and Auth below are subclasses that
		/// override ParseValue to keep the value.
		/// </summary>
		public static ImapExtension IMAP4rev1 = new ImapExtension("IMAP4rev1");
		public static ImapExtension Idle = new ImapExtension("IDLE");
		public static ImapExtension UniqueIdPlus = new ImapExtension("UIDPLUS");
		public static ImapExtension XList = new ImapExtension("XLIST");

		/// <summary>
		/// http://tools.ietf.org/html/rfc5256
		/// </summary>
		public static ImapExtension Sort = new ImapSortExtension();

		/// <summary>
		/// http://tools.ietf.org/html/rfc1731
		/// </summary>
		public static ImapExtension Auth = new ImapAuthExtension();

		/// <summary>
		/// http://tools.ietf.org/html/rfc2595
		/// </summary>
		public static ImapExtension StartTLS = new ImapExtension("STARTTLS");

		/// <summary>
		/// http://tools.ietf.org/html/rfc2595
		/// </summary>
		public static ImapExtension LoginDisabled = new ImapExtension("LOGINDISABLED");

		/// <summary>
		/// http://tools.ietf.org/html/rfc2342
		/// </summary>
		public static ImapExtension Namespace = new ImapExtension("NAMESPACE");

		/// <summary>
		/// http://tools.ietf.org/html/rfc2087
		/// </summary>
		public static ImapExtension Quota = new ImapExtension("QUOTA");


		/// <summary>
		/// See: http://mail.google.com/support/bin/answer.py?hl=en&amp;answer=78761&amp;topic=14400
		/// </summary>
		public static ImapExtension XGMailExtensions1 = new ImapExtension("X-GM-EXT-1");

		/// <summary>
		/// Denotes that server supports IMAP Extension for Name and Version Identification to Servers
		/// Reference: http://tools.ietf.org/html/rfc2971
		/// </summary>
		public static ImapExtension ID = new ImapExtension("ID");

		/// <summary>
		/// Reference: http://tools.ietf.org/html/rfc4959
		/// </summary>
		public static ImapExtension SASLIR = new ImapExtension("SASL-IR");

		/// <summary>
		/// http://tools.ietf.org/html/rfc4731
		/// </summary>
		public static ImapExtension ESearch = new ImapExtension("ESEARCH");
		public static ImapExtension MultiSearch = new ImapExtension("MULTISEARCH");
		public static ImapExtension Move = new ImapExtension("MOVE");
		public static ImapExtension Compress = new ImapExtension("COMPRESS=DEFLATE");
		public static ImapExtension ImapUTF8 = new ImapExtension("UTF8");
		public static ImapExtension QRESYNC = new ImapExtension("QRESYNC");
		public static ImapExtension CONDSTORE = new ImapExtension("CONDSTORE");

		/// <summary>
		/// Name of the APPENDLIMIT extension (RFC 7889).
		/// </summary>
		internal const string APPENDLIMIT = "APPENDLIMIT";

        /// <summary>
        /// Reference: http://tools.ietf.org/html/rfc6154
        /// </summary>
        public static ImapExtension SpecialUse = new ImapExtension("SPECIAL-USE");

		/// <summary>
		/// Parses the string value
		/// </summary>
		/// <param name="value">Value of the extension</param>
		internal virtual void ParseValue(string value)
		{
		}
    }
}
