/*
 * Gathers fixed message texts as const fields, so callers read them by name and the compiler
 * copies each value into the calling code.
 */
namespace Limilabs.Client
{
    /// <summary>
    /// Texts of the client's errors and log lines.
    /// </summary>
    internal static class Messages
    {
        public const string ServerRejectedConnection = "Server rejected the connection.";
        public const string NotConnected = "Not connected to the server.";
        /// <summary>
        /// Unlike the other fields, this is a short prefix rather than a sentence, and its trailing
        /// space is part of the value.
        /// </summary>
        public const string Client = "C: ";
        public const string ConnectionClosed = "The server closed the connection.";
        public const string NoCurrentFolder = "No folder is selected.";
        public const string NotLoggedIn = "The client is not logged in.";
    }
}
