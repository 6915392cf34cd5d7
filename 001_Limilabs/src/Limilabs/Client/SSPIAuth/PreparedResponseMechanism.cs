/*
 * A SASL mechanism that sends a string prepared by the caller, encoded with the given encoding, as
 * its only response.
 */
using System.Text;

#pragma warning disable 0108, 1591

namespace Limilabs.Client.SSPIAuth
{
    internal class PreparedResponseMechanism : SaslMechanism
    {
        private readonly Encoding encoding;
        private readonly string response;

        public PreparedResponseMechanism(Encoding encoding, string response)
        {
            ArgumentGuard.NotNull(encoding, ____00._0(""));
            // An empty response is accepted and encodes to zero bytes.
            ArgumentGuard.NotNull(response, ____00._0(""));
            this.encoding = encoding;
            this.response = response;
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
        /// The challenge is ignored. After this call the mechanism is complete, so the base class
        /// stops calling this method until Reset.
        /// </summary>
        protected override byte[] ChallengeInternal(byte[] challenge)
        {
            byte[] data = this.encoding.GetBytes(this.response);
            base.IsCompleted = true;
            return data;
        }
    }
}
