namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// How a body structure is read (from the FETCH options).
    /// </summary>
    internal enum ParseOptions
    {
        Default,
        Extended
    }
}
