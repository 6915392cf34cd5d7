using System;

namespace Limilabs.Client.POP3
{
    /// <summary>
    /// Error reply of the POP3 server.
    /// </summary>
    [Serializable]
    public class Pop3ResponseException : ServerException
    {
        Pop3Response _response;

        /// <summary>
        /// The server's reply.
        /// </summary>
        public Pop3Response Response
        {
            get { return _response; }
            private set { _response = value; }
        }

        internal Pop3ResponseException(Pop3Response response) : base(response.Message)
        {
            Response = response;
        }
    }
}
