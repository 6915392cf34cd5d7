using System.Text;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// The parts of a command as they are added one by one (each quoted when it asks for it); the
    /// client sends the whole text under a tag.
    /// </summary>
    internal class ImapCommandList : ImapCommand
    {
        internal ImapCommandList()
        {
        }

        private ImapCommandList(string text) : base(text)
        {
        }

        internal bool hasTrailingBlank()
        {
            return Command.EndsWith(" ");
        }

        /// <summary>
        /// A copy that ends with a blank.
        /// </summary>
        internal ImapCommandList addTrailingBlank()
        {
            return new ImapCommandList(Command + " ");
        }

        /// <summary>
        /// A copy in the given encoding (each byte one character) that ends with a blank.
        /// </summary>
        internal ImapCommandList addTrailingBlank(Encoding encoding)
        {
            return new ImapCommandList(Encode(encoding).Command + " ");
        }
    }
}
