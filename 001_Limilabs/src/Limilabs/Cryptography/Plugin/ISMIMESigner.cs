namespace Limilabs.Cryptography.Plugin
{
    /// <summary>
    /// Signing plugin.
    /// </summary>
    public interface ISMIMESigner
    {
        /// <summary>
        /// S/MIME sign.
        /// </summary>
        /// <param name="plain">Content.</param>
        /// <param name="detached">true to use detached signature.</param>
        /// <param name="configuration">Signing configuration.</param>
        /// <returns>Signature data.</returns>
        SMIMESignerSignedData Sign(byte[] plain, bool detached, Limilabs.Mail.SignatureConfiguration configuration);
    }
}
