using System.Text;

namespace Jalmetix.Client.IMAP
{
    public class ImapCommand
    {
        private string _command;
        private bool _quoted;

        internal ImapCommand(string command, bool quoted)
        {
            Command = command;
            Quoted = quoted;
        }
        internal ImapCommand(string command) : this(command, false)
        {
        }
        internal ImapCommand(char command) : this(command.ToString(), false)
        {
        }

        internal string Command
        {
            get { return _command; }
            private set { _command = value; }
        }

        internal bool Quoted
        {
            get { return _quoted; }
            private set { _quoted = value; }
        }

        /// <summary>
        /// Any character above 127 makes this false. Command must not be null.
        /// </summary>
        internal bool IsAscii
        {
            get
            {
                char[] chars = Command.ToCharArray();
                for (int i = 0; i < chars.Length; i++)
                {
                    if (chars[i] > 127)
                        return false;
                }
                return true;
            }
        }

        internal bool ContainsRecentAndCanCreateKeywords
        {
            get { return ContainsRecent || ContainsUnlistedPermanentFlags; }
        }

        /// <summary>
        /// Each byte produced by the given encoding is turned back into a string through Ascii, so
        /// the result carries the encoded form. Quoted is kept so AutoQuote can still decide
        /// whether to wrap it.
        /// </summary>
        internal ImapCommand Encode(Encoding encoding)
        {
            byte[] encodedBytes = encoding.GetBytes(Command);
            return new ImapCommand(Ascii.GetString(encodedBytes), Quoted);
        }
        internal ImapCommand AutoQuote()
        {
            string command = Command;
            if (Quoted)
            {
                // An empty argument is still sent as a pair of quotes.
                if (string.IsNullOrEmpty(Command) ||
                    ContainsSpace ||
                    ContainsUnlistedPermanentFlags ||
                    ContainsDoubleQuote ||
                    ContainsBackslash ||
                    ContainsAsterisk ||
                    ContainsPercent)
                {
                    command = '"' + command.QuotedPrintableEncode() + '"';
                }
            }
            // The result is always unquoted, so calling AutoQuote on it again never adds a second
            // pair of quotes.
            return new ImapCommand(command);
        }

        private bool ContainsAsterisk
        {
            get { return Command.Contains("*"); }
        }
        private bool ContainsPercent
        {
            get { return Command.Contains("%"); }
        }
        private bool ContainsDoubleQuote
        {
            get { return Command.Contains(@""""); }
        }
        private bool ContainsBackslash
        {
            get { return Command.Contains(@"\"); }
        }
        private bool ContainsSpace
        {
            get { return Command.Contains(" "); }
        }
        private bool ContainsRecent
        {
            // Contains is an ordinal, case-sensitive match, so "\Recent" does not count.
            get { return Command.Contains(@"\RECENT"); }
        }
        private bool ContainsUnlistedPermanentFlags
        {
            get { return Command.Contains(@"\*"); }
        }
    }
}
