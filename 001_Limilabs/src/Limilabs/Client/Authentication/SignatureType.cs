namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// Signature method.
    /// </summary>
    public enum SignatureType
    {
        /// <summary>
        /// HMAC SHA1 method;
        /// </summary>
        HMACSHA1,
        /// <summary>
        /// PAINTEXT method.
        /// </summary>
        PLAINTEXT,
        /// <summary>
        /// RSA SHA1 method.
        /// </summary>
        RSASHA1
    }
}
