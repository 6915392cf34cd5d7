using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Limilabs.Mail
{
    /// <summary>
    /// How S/MIME messages are read: the certificates (with private keys) that open encrypted
    /// messages, and whether parsing opens them at once.
    /// </summary>
    public class SMIMEConfiguration
    {
        public SMIMEConfiguration()
        {
            Certificates = new List<X509Certificate2>();
            DecryptAutomatically = true;
        }

        public List<X509Certificate2> Certificates { get; private set; }

        public bool DecryptAutomatically { get; set; }
    }
}
