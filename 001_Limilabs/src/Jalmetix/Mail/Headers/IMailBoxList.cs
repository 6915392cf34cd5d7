using System.Collections.Generic;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// Interface to list of mailboxes.
    /// </summary>
    public interface IMailBoxList : IEnumerable<MailBox>
    {
        /// <summary>
        /// Gets mailbox at specified index.
        /// </summary>
        /// <param name="index">mailbox index</param>
        /// <returns>mailbox at specified index</returns>
        MailBox this[int index] { get; set; }

        /// <summary>
        /// Adds mailbox to end of list.
        /// </summary>
        /// <param name="mailBox">mailbox to add</param>
        void Add(MailBox mailBox);

        /// <summary>
        /// Removes mailbox at specified index
        /// </summary>
        /// <param name="i">mailbox index</param>
        void RemoveAt(int i);

        /// <summary>
        /// Clears current mailboxes.
        /// </summary>
        void Clear();

        /// <summary>
        /// Gets number of mailboxes in this mailbox
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Adds multiple recipients to the collection
        /// </summary>
        /// <param name="mailBoxList">The mail box list.</param>
        void AddRange(IEnumerable<MailBox> mailBoxList);
    }
}
