namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// THREAD=method (RFC 5256): a threading method the server supports.
    /// </summary>
    public class ImapThreadExtension : ImapExtension
    {
        internal ImapThreadExtension() : base("THREAD")
        {
        }

        public ThreadMethod Method { get; private set; }

        internal override void ParseValue(string value)
        {
            Method = new ThreadMethod(value);
        }
    }
}
