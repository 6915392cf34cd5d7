using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Synchronous forms of the calls that run as tasks: each waits for its task and throws what
    /// it throws.
    /// </summary>
    public partial class Imap
    {
        /// <summary>
        /// Connects over SSL/TLS to the IMAP port 993 and reads the greeting.
        /// </summary>
        public void ConnectSSL(string host)
        {
            ConnectSSLAsync(host).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Logs in the best way the server offers (STARTTLS first on a plain connection).
        /// </summary>
        public void UseBestLogin(string user, string password)
        {
            UseBestLoginAsync(user, password).GetAwaiter().GetResult();
        }

        public FolderStatus SelectInbox()
        {
            return SelectInboxAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// UIDs of all messages in the selected folder, in the server's order.
        /// </summary>
        public List<long> GetAll()
        {
            return GetAllAsync().GetAwaiter().GetResult();
        }

        public List<MessageInfo> GetMessageInfoByUID(List<long> uids)
        {
            return GetMessageInfoByUIDAsync(uids).GetAwaiter().GetResult();
        }
    }
}
