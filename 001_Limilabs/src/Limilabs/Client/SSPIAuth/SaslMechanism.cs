/*
 * The base class of the SASL mechanisms. GetResponse base64-decodes the server challenge, passes
 * the bytes to the subclass's ChallengeInternal and base64-encodes the result. Once a subclass
 * sets IsCompleted, GetResponse returns a fixed string without calling the subclass again, until
 * Reset clears the flag.
 */
using System;

#pragma warning disable 0108, 1591

namespace Limilabs.Client.SSPIAuth
{
    internal abstract class SaslMechanism
    {
        private bool isCompleted;

        public abstract string Name { get; }

        public string GetResponse(string challenge = null)
        {
            if (this.IsCompleted)
            {
                return ____00._0("");
            }

            // The challenge is trimmed before decoding. A null challenge becomes an empty array,
            // and text that is not valid base64 throws FormatException.
            byte[] data = FromBase64(challenge?.Trim());
            return ToBase64(this.ChallengeInternal(data));
        }

        private static byte[] FromBase64(string text)
        {
            if (text != null)
            {
                return Convert.FromBase64String(text);
            }

            return new byte[0];
        }

        /// <summary>
        /// When the subclass returns null, as the SCRAM final step does, the fixed string is
        /// returned instead of base64.
        /// </summary>
        private static string ToBase64(byte[] data)
        {
            if (data != null)
            {
                return Convert.ToBase64String(data);
            }

            return ____00._0("");
        }

        protected abstract byte[] ChallengeInternal(byte[] challenge);

        public bool IsCompleted
        {
            get
            {
                return this.isCompleted;
            }
            protected set
            {
                this.isCompleted = value;
            }
        }

        /// <summary>
        /// Mechanisms that can send data before the server sends any challenge override this to
        /// return true.
        /// </summary>
        public virtual bool SupportsInitialResponse
        {
            get
            {
                return false;
            }
        }

        public virtual void Reset()
        {
            this.IsCompleted = false;
        }
    }
}
