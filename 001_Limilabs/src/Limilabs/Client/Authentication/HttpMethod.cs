namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// Http request method type.
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// Send GET request to server.
        /// </summary>
        GET,
        /// <summary>
        /// Send POST request to server.
        /// </summary>
        POST
    }
}
