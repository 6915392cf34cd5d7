/////////////////////////////////////////////////////////////////////
//  Implementation reference: http://tools.ietf.org/html/rfc3501   //
//  Implementation reference: http://tools.ietf.org/html/rfc4551   //
/////////////////////////////////////////////////////////////////////
namespace Limilabs.Client.IMAP
{
	using System.Collections.Generic;

	/// <summary>
	/// Holds the data about an individual flags that was parsed from FETCH FLAGS response
	/// </summary>
	public class MessageFlags
	{
	    private long? uid;
	    private long messageNumber;
	    private List<Flag> flags;

	    /// <summary>
	    /// Flags starts empty so FillInfo can append without a null check.
	    /// </summary>
	    internal MessageFlags(long messageNumber)
		{
			MessageNumber = messageNumber;
			Flags = new List<Flag>();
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
		/// Flags with which the underlying message has been marked
		/// </summary>
        public List<Flag> Flags
        {
            get { return flags; }
            internal set { flags = value; }
        }

        /// <summary>
        /// Parses a raw line such as "* 123 FETCH (UID 333 FLAGS (\Seen))" and then fills from the
        /// node.
        /// </summary>
        internal MessageFlags FillInfo(string source)
        {
            TokenPart node = TokenPart.Parse(source);

            return this.FillInfo(node);
        }

		/// <summary>
		/// Fills the information about flags from the "* 123 FETCH (UID 333 FLAGS (FLAG1 FLAG2 FLAG3))" string
		/// </summary>
		/// <param name="node"></param>
	    internal MessageFlags FillInfo(TokenPart node)
		{
			string uidString = node.Get("UID");

			// A missing or empty UID gives null; non-numeric text makes long.Parse throw.
			this.UID = !string.IsNullOrEmpty(uidString) ? new long?(long.Parse(uidString)) : null;

			// With no FLAGS item, Flags stays as it is. Each call appends, so filling the same
			// object twice duplicates the flags.
			TokenPart flagNode = node.GetPart("FLAGS");

			if (flagNode != null)
			{
				foreach (TokenPart flag in flagNode.GetParts())
				{
					Flags.Add(new Flag(flag.GetString()));
				}
			}

            return this;
		}
	}
}
