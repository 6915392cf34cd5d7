namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// Request is ready to be executed.
    /// </summary>
    public interface ISignedOAuth
    {
        /// <summary>
        /// Gets url of the request.
        /// </summary>
        /// <returns>Request url.</returns>
        string GetUrl();

        /// <summary>
        /// Gets url without query parameters of the request.
        /// </summary>
        /// <returns>Request url base.</returns>
        string GetUrlBase();

        /// <summary>
        /// Returns XOAUTH key based on authorization token (XOAUTH2Key from official documentation)
        /// </summary>
        /// <returns>Request signature.</returns>
        string GetXOAuthKey();

        /// <summary>
        /// Gets request signature. 
        /// </summary>
        /// <returns>Request signature.</returns>
        string GetSignature();

        /// <summary>
        /// Gets normalized Url. 
        /// </summary>
        /// <returns>Normalized Url.</returns>
        string GetNormalizedUrl();

        /// <summary>
        /// Gets normalized parameters.
        /// </summary>
        /// <returns>Normalized parameters </returns>
        string GetNormalizedParameters();

        /// <summary>
        /// Gets signed oauth parameters (name and value)
        /// </summary>
        /// <returns>Oauth parameters.</returns>
        ParameterList GetParameters();

        /// <summary>
        /// Executes web request based on data provided.
        /// </summary>
        /// <returns>Returned parameters.</returns>
        ParameterList ExecuteWebRequest();
    }
}
