using System.Globalization;

namespace Limilabs.Client.POP3
{
    /// <summary>
    /// Number of messages in the mailbox and their total size in bytes, as the STAT command
    /// reports them ("2 320").
    /// </summary>
    public class AccountStats
    {
        private readonly long _messageCount;
        private readonly long _size;

        private AccountStats(long messageCount, long size)
        {
            _messageCount = messageCount;
            _size = size;
        }

        /// <summary>
        /// Number of messages.
        /// </summary>
        public long MessageCount
        {
            get { return _messageCount; }
        }

        /// <summary>
        /// Size of all messages in bytes.
        /// </summary>
        public long Size
        {
            get { return _size; }
        }

        internal static AccountStats Parse(string message)
        {
            string[] parts = message.Split(' ');
            return new AccountStats(
                long.Parse(parts[0], CultureInfo.InvariantCulture),
                long.Parse(parts[1], CultureInfo.InvariantCulture));
        }
    }
}
