namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// Oauth request. You can execute request using Custom() extension method.
    /// </summary>
    public interface IOAuth
    {
        /// <summary>
        /// Consumer key and secret.
        /// </summary>
        /// <param name="consumerKey">Consumer key.</param>
        /// <param name="consumerSecret">Consumer secret.</param>
        /// <returns>OAuth object.</returns>
        IOAuth Consumer(string consumerKey, string consumerSecret);

        /// <summary>
        /// Request signature method: HMACSHA1, RSASHA1, PLAINTEXT.
        /// </summary>
        /// <param name="signatureMethod">Method.</param>
        /// <returns>OAuth object.</returns>
        IOAuth SignatureMethod(SignatureType signatureMethod);

        /// <summary>
        /// Http method: GET, POST.
        /// </summary>
        /// <param name="httpMethod">Method.</param>
        /// <returns>OAuth object.</returns>
        IOAuth HttpMethod(HttpMethod httpMethod);

        /// <summary>
        /// Timestamp.
        /// </summary>
        /// <param name="timestamp">Timestamp.</param>
        /// <returns>OAuth object.</returns>
        IOAuth TimeStamp(string timestamp);

        /// <summary>
        /// Nonce - random number generated for each request.
        /// </summary>
        /// <param name="nonce">Nonce.</param>
        /// <returns>OAuth object.</returns>
        IOAuth Nonce(string nonce);

        /// <summary>
        /// Request token.
        /// </summary>
        /// <param name="token">Token.</param>
        /// <returns>OAuth object.</returns>
        IOAuth Token(string token);

        /// <summary>
        /// Verification code.
        /// </summary>
        /// <param name="tokenSecret">Token secret.</param>
        /// <returns>OAuth object.</returns>
        IOAuth TokenSecret(string tokenSecret);

        /// <summary>
        /// Add optional request parameter.
        /// </summary>
        /// <param name="name">parameter name.</param>
        /// <param name="value">parameter value.</param>
        /// <returns>OAuth object.</returns>
        IOAuth AddParameter(string name, string value);

        /// <summary>
        /// Calculates request signature and adds oauth parameters.
        /// </summary>
        /// <returns>Signed OAuth request.</returns>
        ISignedOAuth Sign();
    }
}
