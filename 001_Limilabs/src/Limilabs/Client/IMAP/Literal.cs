/*
 * Holds raw bytes for a literal; GetHeader joins a fixed prefix, the byte count (not the character
 * count) and a closing brace.
 */
namespace Limilabs.Client.IMAP
{
    class Literal : Search
    {
        private readonly byte[] content;

        public byte[] Content
        {
            get { return content; }
        }

        public Literal(byte[] content)
        {
            Guard.NotNull(content, "m19EpupIyZG7dmRENZa7/Q==");

            this.content = content;
        }

        public string GetHeader()
        {
            return "/EMFCZOS9E33kqukNS2A+w==" + Content.Length + "}";
        }
    }
}
