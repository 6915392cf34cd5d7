using System.IO;
using System.Text;
using Limilabs.Mail.Common;

namespace Limilabs.Client.IMAP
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

        /// <summary>
        /// A command being built: the client sets its tag, and the parts are added one by one.
        /// </summary>
        internal ImapCommand() : this(string.Empty, false)
        {
        }

        /// <summary>
        /// Tag that the command is sent with and its final reply comes back with.
        /// </summary>
        internal string Tag { get; set; }

        internal ImapConfiguration Configuration { get; set; }

        /// <summary>
        /// The client's reader of server lines, for the continuation ("+") a literal waits for.
        /// </summary>
        internal TextReader Reader { get; set; }

        /// <summary>
        /// Adds text as it is.
        /// </summary>
        internal void Add(string text)
        {
            Command += text;
        }

        /// <summary>
        /// Adds a part of a token list (quoted when it asks for it).
        /// </summary>
        internal void Add(ImapCommand part)
        {
            Add(part.AutoQuote().Command);
        }

        /// <summary>
        /// Adds a folder's name as an argument.
        /// </summary>
        internal void Add(FolderInfo folder)
        {
            AddArgument(folder.Name);
        }

        /// <summary>
        /// Adds a folder's name as an argument.
        /// </summary>
        internal void AddFolder(FolderInfo folder)
        {
            Add(folder);
        }

        /// <summary>
        /// Adds the LIST pattern of a folder's children: its name and separator.
        /// </summary>
        internal void AddFolderPattern(FolderInfo folder)
        {
            AddArgument(folder.ToListName());
        }

        internal void AddSpace()
        {
            Add(" ");
        }

        /// <summary>
        /// Adds a string argument, quoted when it is empty or holds a space or a special
        /// character; null is sent as NIL.
        /// </summary>
        internal void AddArgument(string argument)
        {
            if (argument == null)
            {
                Add("NIL");
                return;
            }
            Add(new ImapCommand(argument, true));
        }

        /// <summary>
        /// The command line as sent: tag, space, command.
        /// </summary>
        public override string ToString()
        {
            return Tag + " " + Command;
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
            get { return ContainsRecent && ContainsUnlistedPermanentFlags; }
        }

        /// <summary>
        /// Each byte produced by the given encoding is turned back into a string through Ascii, so
        /// the result carries the encoded form. Quoted is kept so AutoQuote can still decide
        /// whether to wrap it.
        /// </summary>
        internal ImapCommand Encode(Encoding encoding)
        {
            byte[] encodedBytes = encoding.GetBytes(Command);
            return new ImapCommand(Encoding.ASCII.GetString(encodedBytes), Quoted);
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
                    command = command.Wrap();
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
