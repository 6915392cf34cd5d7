using System;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// The IMAP server answered a command with NO or BAD (or another reply than the command
    /// needed); Response holds its reply and the message is the server's text.
    /// </summary>
    [Serializable]
    public class ImapResponseException : ServerException
    {
        [NonSerialized]
        private readonly ImapResponse _response;

        internal ImapResponseException(ImapResponse response)
            : base(response.Message)
        {
            _response = response;
        }

        internal ImapResponseException(ImapResponse response, Exception innerException)
            : base(response.Message, innerException)
        {
            _response = response;
        }

        public ImapResponse Response
        {
            get { return _response; }
        }
    }
}
