namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Whether a server's BODYSTRUCTURE carries the extension data of its parts.
    /// </summary>
    internal enum BodyStructureFormat
    {
        Default,
        Extended
    }
}
