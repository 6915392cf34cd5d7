using System;
using Limilabs.Mail.Headers;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// A node of a message's body structure: a leaf (<see cref="MimeStructure"/>) or a multipart
    /// node that holds its parts.
    /// </summary>
    [Serializable]
    public abstract class MimeBaseStructure
    {
        public virtual ContentType ContentType { get; internal set; }

        /// <summary>
        /// The same for every part of one multipart/alternative.
        /// </summary>
        internal string AlternativeKey { get; set; }
    }
}
