namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// A part of a parsed IMAP reply (see <see cref="TokenPart"/>).
    /// </summary>
    internal interface ISubToken
    {
    }
}
