/*
 * A SASL mechanism that answers in a single step, using a response built from the user name and
 * access token.
 */
#pragma warning disable 0108, 1591

namespace Limilabs.Client.SSPIAuth
{
    internal class OAuthMechanism : SaslMechanism
    {
        private readonly string user;
        private readonly string accessToken;

        public OAuthMechanism(string user, string accessToken)
        {
            // The user must be non-empty, while the token only has to be non-null.
            ArgumentGuard.NotNullOrEmpty(user, ____00._0(""));
            ArgumentGuard.NotNull(accessToken, ____00._0(""));
            this.user = user;
            this.accessToken = accessToken;
        }

        public override string Name
        {
            get
            {
                return ____00._0("");
            }
        }

        public override bool SupportsInitialResponse
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The server challenge is ignored. Marking the mechanism complete makes GetResponse return
        /// its fixed string on later calls instead of building the response again.
        /// </summary>
        protected override byte[] ChallengeInternal(byte[] challenge)
        {
            byte[] response = new OAuthResponseBuilder(this.user, this.accessToken).Build();
            base.IsCompleted = true;
            return response;
        }
    }
}
