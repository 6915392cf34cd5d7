using Limilabs.Client;
using Limilabs.Client.SMTP;

namespace Limilabs.Mail.Fluent
{
    /// <summary>
    /// The connection a fluent mail is sent over: Send opens a new Smtp client to the server (on
    /// the SMTP or SSL default port unless one is given), logs in when credentials are given,
    /// sends the mail and closes the client.
    /// </summary>
    class NewSmtp : INewSmtp
    {
        private readonly IFluentMail m_Mail;
        private string m_Server;
        private int? m_Port;
        private bool m_SSL;
        private ServerCertificateValidateEventHandler m_CertificateValidate;
        private string m_User;
        private string m_Password;

        public NewSmtp(IFluentMail mail)
        {
            m_Mail = mail;
        }

        public INewSmtp Server(string serverName)
        {
            m_Server = serverName;
            return this;
        }

        public INewSmtp WithSSL()
        {
            m_SSL = true;
            return this;
        }

        public INewSmtp WithSSL(ServerCertificateValidateEventHandler certificateValidateEventHandler)
        {
            m_CertificateValidate = certificateValidateEventHandler;
            return WithSSL();
        }

        public INewSmtp OnPort(int port)
        {
            m_Port = port;
            return this;
        }

        public INewSmtp WithCredentials(string user, string password)
        {
            m_User = user;
            m_Password = password;
            return this;
        }

        public void Send()
        {
            using (Smtp client = new Smtp())
            {
                if (m_CertificateValidate != null)
                {
                    client.ServerCertificateValidate += m_CertificateValidate;
                }
                client.Connect(m_Server, m_Port ?? (m_SSL ? Smtp.DefaultSSLPort : Smtp.DefaultPort), m_SSL);
                if (m_User != null)
                {
                    client.UseBestLogin(m_User, m_Password);
                }
                m_Mail.Send(client);
                client.Close();
            }
        }
    }
}
