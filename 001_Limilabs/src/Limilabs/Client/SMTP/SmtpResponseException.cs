using System;

namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// Error while communicating with the Smtp server.
    /// </summary>
    [Serializable]
	public class SmtpResponseException : ServerException
	{
	    SmtpResponse _response;

        /// <summary>
        /// Error from the server.
        /// </summary>
	    public SmtpResponse Response
	    {
	        get { return _response; }
            private set { _response = value; }
	    }

	    internal SmtpResponseException(SmtpResponse response) : this(response, null)
		{}

	    internal SmtpResponseException(SmtpResponse response, Exception exception) : base(response.Message, exception)
	    {
	        Response = response;
	    }
	}
}
