/*
 * Sends mail over pooled SMTP connections that are shared by every instance with the same host,
 * port, SSL flag and credentials. SendMessage builds the key and gets that pool's Semaphore from
 * SemaphoreLibrary. It then borrows or creates a connected, logged-in Smtp, hands it back after a
 * good send and discards it after an error. Dispose closes the idle connections of the last pool
 * this instance used.
 */
using System.Net;
using Limilabs.Mail;

namespace Limilabs.Client.SMTP
{
    class SmtpProxyParameters : IDisposable
    {
        Semaphore? _semaphore;
        string _host;
        int? _port;
        bool _useSSL = false;
        ICredentialsByHost? _credentialsByHost = null;
        readonly SemaphoreLibrary _library = new();

        public event ServerCertificateValidateEventHandler? ServerCertificateValidate;

        public SmtpProxyParameters()
            : this("")
        {
        }

        public SmtpProxyParameters(string host)
        {
            _host = host;
        }

        public SmtpProxyParameters(string host, int port)
        {
            _host = host;
            Port = port;
        }

        public string Host { get => _host; set => _host = value; }

        public int Port
        {
            // An unset port follows the SSL flag, 587 without it and Smtp.DefaultSSLPort with it,
            // so changing UseSSL later also changes the port.
            get => _port ?? GetDefaultPort();
            set => _port = value;
        }

        public bool UseSSL { get => _useSSL; set => _useSSL = value; }
        public ICredentialsByHost? CredentialsByHost { get => _credentialsByHost; set => _credentialsByHost = value; }

        private int GetDefaultPort()
        {
            return _useSSL ? Smtp.DefaultSSLPort : 587;
        }

        public ISendMessageResult SendMessage(IMail mail)
        {
            var key = GetKey();
            var semaphore = _library.ForPool(key);
            // Kept for Dispose; only the pool of the most recent send gets cleared.
            _semaphore = semaphore;
            var smtp = semaphore.Aquire(CreateConnection);
            try
            {
                var result = smtp.SendMessage(mail);
                semaphore.Release(smtp);
                return result;
            }
            catch
            {
                // After a failed send the connection's state is unknown, so it is disposed and its
                // slot freed rather than pooled.
                smtp?.Dispose();
                semaphore.Release(null);
                throw;
            }
        }

        private Smtp CreateConnection()
        {
            var smtp = new Smtp();
            // The handler is attached only to newly created connections, so a reused connection
            // keeps the handler of the instance that created it.
            if (ServerCertificateValidate is not null)
                smtp.SSLConfiguration.ServerCertificateValidate += ServerCertificateValidate;

            if (UseSSL)
                smtp.ConnectSSL(Host, Port);
            else
                smtp.Connect(Host, Port);

            // Without credentials the connection stays unauthenticated.
            var credential = GetCredential();
            if (credential is not null)
                smtp.UseBestLogin(credential.UserName, credential.Password);

            return smtp;
        }

        public void Dispose()
        {
            _semaphore?.Clear();
        }

        private SmtpConnectionHashKey GetKey()
        {
            var credential = GetCredential();
            // The password is part of the key, so different credentials for the same server get
            // separate pools.
            return new SmtpConnectionHashKey
            {
                Host = Host,
                Port = Port,
                UseSSL = UseSSL,
                Username = credential?.UserName,
                Password = credential?.Password
            };
        }

        private NetworkCredential? GetCredential()
        {
            // The credential is looked up for this host and port with an empty authentication
            // type.
            return CredentialsByHost?.GetCredential(Host, Port, "");
        }
    }
}
