/*
 * Holds the TLS settings a client connection reads when it wraps its stream in an SslStream: the
 * target host name, the client certificates, the allowed protocol set and whether to check
 * revocation. OnRemoteCertificateValidation is the callback handed to that SslStream. It runs any
 * subscribed ServerCertificateValidate handlers, and without them it falls back to the platform's
 * policy result.
 */
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

namespace Limilabs.Client
{
    public class SSLConfiguration
    {
        #region constructors

        /// <summary>
        /// Revocation checking is off by default and the protocol set is left to the system (None), so
        /// current TLS versions are offered.
        /// </summary>
        internal SSLConfiguration()
        {
            ClientCertificates = new X509CertificateCollection();
            EnabledSslProtocols = SslProtocols.None;
            CheckCertificateRevocation = false;
        }

        #endregion

        #region public properties

        private bool checkCertificateRevocation;

        public bool CheckCertificateRevocation
        {
            get { return checkCertificateRevocation; }
            set { checkCertificateRevocation = value; }
        }
        private X509CertificateCollection clientCertificates;

        public X509CertificateCollection ClientCertificates
        {
            get { return clientCertificates; }
            private set { clientCertificates = value; }
        }
        private SslProtocols _enabledSslProtocols;

        public SslProtocols EnabledSslProtocols
        {
            get { return _enabledSslProtocols; }
            set { _enabledSslProtocols = value; }
        }

        /// <summary>
        /// Name the server certificate is checked against during the handshake; TcpTextClient fills
        /// it from the host it connects to or from the AttachSSL argument.
        /// </summary>
        private string _targetHost;

        public string TargetHost
        {
            get { return _targetHost; }
            set { _targetHost = value; }
        }

        #endregion

        public event ServerCertificateValidateEventHandler ServerCertificateValidate;

        /// <summary>
        /// Each subscriber runs in turn with its own event args, so one handler cannot overwrite
        /// another's verdict. The certificate is accepted only when every handler's args end with
        /// IsValid true, and all handlers still run after one rejects.
        /// </summary>
        internal bool OnRemoteCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (ServerCertificateValidate != null)
            {
                var isValid = true;
                foreach (var invocation in ServerCertificateValidate.GetInvocationList())
                {
                    var handler = (ServerCertificateValidateEventHandler)invocation;
                    var args = new ServerCertificateValidateEventArgs(certificate, chain, sslPolicyErrors);
                    handler(sender, args);
                    if (!args.IsValid) isValid = false;
                }
                return isValid;
            }

            // With no subscribers, any policy error, such as a name mismatch or chain error,
            // rejects the certificate.
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
