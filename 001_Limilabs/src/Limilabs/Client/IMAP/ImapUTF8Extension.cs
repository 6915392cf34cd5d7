/*
 * Holds the UTF8 capability; ImapExtensionFactory passes the text after '=' to ParseValue, which
 * keeps it as Version.
 */
namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// UTF8=ACCEPT or UTF8=ONLY (RFC 6855).
    /// </summary>
    public class ImapUTF8Extension : ImapExtension
    {
        internal ImapUTF8Extension() : base("UTF8")
        {
        }

        public ImapUTF8Version Version { get; private set; }

        internal override void ParseValue(string value)
        {
            Version = new ImapUTF8Version(value);
        }
    }
}
