/////////////////////////////////////////////////////////////////////
//  Implementation reference: http://tools.ietf.org/html/rfc3501   //
//  Implementation reference: http://tools.ietf.org/html/rfc4551   //        
/////////////////////////////////////////////////////////////////////
namespace Limilabs.Client.IMAP
{
	using System;

	/// <summary>
	/// Holds the data about an individual that was parsed from FETCH BODY response
	/// </summary>
	public class MessageData
	{
	    private long? uid;
	    private long messageNumber;
	    private byte[] emlData;

	    internal MessageData(long messageNumber)
        {
            MessageNumber = messageNumber;
        }

		/// <summary>
		/// Unique message ID
		/// </summary>
        public long? UID
        {
            get { return uid; }
            internal set { uid = value; }
        }


		/// <summary>
		/// Number (position) of the message in the mailbox
		/// </summary>
        public long MessageNumber
        {
            get { return messageNumber; }
            private set { messageNumber = value; }
        }

		/// <summary>
		/// Raw data (not MIME decoded)
		/// </summary>
	    public byte[] EmlData
	    {
	        get { return emlData; }
	        private set { emlData = value; }
	    }

        /// <summary>
        /// Wraps the token as a node so both overloads share one parse, and returns this for
        /// chaining.
        /// </summary>
        internal MessageData FillInfo(ISubToken token, Predicate<string> readerTrace)
        {
            TokenPart node = (TokenPart)token;

            this.FillInfo(node, readerTrace);

            return this;
        }

		/// <summary>
		/// Parses the raw message data and fills the object properties
		/// </summary>
		/// <param name="node"></param>
        internal void FillInfo(TokenPart node, Predicate<string> readerTrace)
		{
			// UID is optional in a FETCH reply. Missing or empty gives null, and non-numeric text
			// makes long.Parse throw.
			string uidString = node.Get("UID");

            this.UID = (string.IsNullOrEmpty(uidString) == false) ? new long?(long.Parse(uidString)) : null;

			// readerTrace is passed through to GetValue. EmlData keeps the body text as received,
			// without MIME decoding.
			string value = node.GetValue(readerTrace);
			this.EmlData = value == null ? null : System.Text.Encoding.UTF8.GetBytes(value);
		}
	}
}
