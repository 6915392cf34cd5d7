namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// A text part (text/plain, text/html) of a message's structure, read as text in its charset.
    /// </summary>
    public class MimeTextStructure : MimeStructure
    {
        internal MimeTextStructure()
        {
        }
    }
}
