namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Decides if all subfolders will be returned.
    /// </summary>
    public enum SubFolders
    {
        /// <summary>
        /// All subfolders will be returned.
        /// </summary>
        All,

        /// <summary>
        /// Only direct subfolders will be returned.
        /// </summary>
        Direct
    }
}
