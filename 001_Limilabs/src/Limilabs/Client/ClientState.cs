namespace Limilabs.Client
{
    /// <summary>
    /// State of a <see cref="ClientBase"/> connection.
    /// </summary>
    public enum ClientState
    {
        /// <summary>
        /// Not connected yet.
        /// </summary>
        None,

        /// <summary>
        /// Connected, the greeting read, not logged in.
        /// </summary>
        Connected,

        /// <summary>
        /// Logged in.
        /// </summary>
        LoggedIn,

        /// <summary>
        /// A reply could not be read; the connection can't be trusted any more.
        /// </summary>
        Broken
    }
}
