using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Limilabs.Cryptography.Plugin
{
    /// <summary>
    /// Encryption plugin.
    /// </summary>
    public interface ISMIMEEncryptor
    {
        /// <summary>
        /// S/MIME encrypt.
        /// </summary>
        /// <param name="plain">Content.</param>
        /// <param name="configuration">Encryption configuration.</param>
        /// <returns>Encrypted data.</returns>
        byte[] Encrypt(byte[] plain, Limilabs.Mail.EncryptionConfiguration configuration);
    }
}
