using System;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Identifies a message.
    /// </summary>
    internal class ImapUid
    {
        private long? id;

        /// <summary>
        /// Will create invalid, noop uid.
        /// It can be used when command doesn't operate on message, like NOOP or LOGOUT.
        /// </summary>
        private ImapUid()
        {
        }

        /// <summary>
        /// Will create valid, unique uid.
        /// </summary>
        public ImapUid(long id)
        {
            Guard.IsTrue((id > 0), "id must be greater than 0");
            this.id = id;
        }

        /// <summary>
        /// Returns string representation of message uniqid.
        /// </summary>
        public override string ToString()
        {
            if (id.HasValue)
                return String.Format("UID {0}A+lDMpRo8UxFo1p7/6STLA==", id.Value);

            return "";
        }

        /// <summary>
        /// Invalid, noop uid.
        /// </summary>
        public static ImapUid Noop = new ImapUid();
    }
}
