using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// A message of a THREAD reply (RFC 5256) with the replies under it. A thread whose first
    /// message the server doesn't name has neither a UID nor a number.
    /// </summary>
    public class MessageThread
    {
        public long? UID { get; internal set; }

        public long? MessageNumber { get; internal set; }

        public List<MessageThread> Children { get; } = new List<MessageThread>();
    }
}
