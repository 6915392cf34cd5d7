namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// The keyword of an untagged reply line ("* QUOTA ...": QUOTA).
    /// </summary>
    internal class ResponseKeyword
    {
        private ResponseKeyword(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static ResponseKeyword Create(string name)
        {
            return new ResponseKeyword(name);
        }
    }
}
