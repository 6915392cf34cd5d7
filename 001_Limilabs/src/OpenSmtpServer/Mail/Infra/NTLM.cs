/*
 * Two SASL mechanisms that build client responses to server challenges. NtlmMechanism is a
 * two-step state machine: it answers the first challenge with a response from NtlmAuthenticator
 * and completes the exchange on the second with no response. Its Reset returns it to the first
 * step. LoginMechanism answers every challenge through LoginAuthenticator with the configured text
 * encoding and marks itself authenticated after its first answer.
 */
using System;
using System.Security;
using System.Security.Authentication.ExtendedProtection;
using System.Runtime.CompilerServices;
using System.Text;
namespace OpenSmtpServer.Mail.Infra
{
    internal partial class NtlmMechanism : SaslMechanism
    {
        /// <summary>
        /// Domain must be non-null but may be empty, and the user name must be non-empty.
        /// Workstation is not checked and is passed on to NtlmAuthenticator as given.
        /// </summary>
        public NtlmMechanism(string domain, string workstation, string userName, string password)
        {
            Guard.NotNull(domain,
                global::ProtectedStrings.Get("tZ2osYEKaY/uzUGeaAV6YQ=="));
            Guard.NotNullOrEmpty(userName,
                global::ProtectedStrings.Get("sz4VbEVytu+lmnySIpaMQw=="));
            Guard.NotNull(password,
                global::ProtectedStrings.Get("97ffk7g61inCzgvmvi9Mog=="));
            this.domain = domain;
            this.workstation = workstation;
            this.userName = userName;
            this.password = password;
        }
        public override string MechanismName
        {
            get
            {
                return global::ProtectedStrings.Get("HOYshmbfOpN97nVXo3pLGg==");
            }
        }
        /// <summary>
        /// Reports that nothing is sent before the server's first challenge.
        /// </summary>
        public override bool SupportsInitialResponse
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// In Auth the challenge becomes the NTLM response and the state moves to ValidateServer.
        /// In ValidateServer the call returns null and sets IsAuthenticated, and any other state
        /// throws.
        /// </summary>
        protected override byte[] ChallengeInternal(byte[] challenge)
        {
            byte[] response;
            switch (this.state)
            {
                case LoginState.Auth:
                    response = new NtlmAuthenticator().CreateResponse(this.userName, this.password,
                        this.domain, this.workstation, challenge);
                    this.state = LoginState.ValidateServer;
                    break;
                case LoginState.ValidateServer:
                    response = null;
                    base.IsAuthenticated = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return response;
        }
        public override void Reset()
        {
            // The state goes back to Auth before the base reset, so the next challenge starts a
            // fresh exchange.
            this.state = LoginState.Auth;
            base.Reset();
        }
    }
    internal partial class LoginMechanism : SaslMechanism
    {
        /// <summary>
        /// The encoding is handed to a new LoginAuthenticator on each challenge.
        /// </summary>
        public LoginMechanism(System.Text.Encoding encoding, string userName, string password)
        {
            Guard.NotNull(encoding,
                global::ProtectedStrings.Get("kFvpHBNAiW0TJbCjcsi1uQ=="));
            Guard.NotNullOrEmpty(userName,
                global::ProtectedStrings.Get("sz4VbEVytu+lmnySIpaMQw=="));
            Guard.NotNull(password,
                global::ProtectedStrings.Get("97ffk7g61inCzgvmvi9Mog=="));
            this.encoding = encoding;
            this.userName = userName;
            this.password = password;
        }
        public override string MechanismName
        {
            get
            {
                return global::ProtectedStrings.Get("gTwhRKZP6er7+frTtHN6nQ==");
            }
        }
        public override bool SupportsChannelBinding
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Every call builds a response from the stored credentials and the challenge and sets
        /// IsAuthenticated, so the flag is already true after the first reply.
        /// </summary>
        protected override byte[] ChallengeInternal(byte[] challenge)
        {
            byte[] response = new LoginAuthenticator(this.encoding).CreateResponse(this.userName,
                this.password, challenge);
            base.IsAuthenticated = true;
            return response;
        }
    }
}
