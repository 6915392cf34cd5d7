/*
 * Runs the client side of a SCRAM exchange as a three-step state machine, with subclasses
 * supplying the HMAC and hash (SHA-1, SHA-256 or SHA-512). The first call sends the escaped user
 * name and a client nonce. The second parses the server's salt, nonce and iteration count, derives
 * a salted password with Hi, builds the auth message and sends the client proof. The third checks
 * the server's signature against one computed from the same salted password and auth message. Each
 * step stores fields the next step reads, so calls must follow this order, and Reset clears them
 * for a new exchange.
 */
#pragma warning disable 0108, 1591
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Limilabs.Client.Authentication;


namespace Limilabs.Client.SSPIAuth
{
    internal abstract class ScramMechanism : SaslMechanism
    {
        /// <summary>
        /// Starts at Initial, the enum default, and advances before each step returns.
        /// </summary>
        private LoginState state;
        private readonly string user;
        private readonly string password;
        private string clientNonce;
        private string clientFirstBare;
        private byte[] saltedPassword;
        private byte[] authMessage;

        private enum LoginState
        {
            Initial,
            Final,
            Validate,
        }

        protected abstract KeyedHashAlgorithm CreateHMAC(byte[] key);
        protected abstract byte[] Hash(byte[] data);

        public override bool SupportsInitialResponse
        {
            get
            {
                return true;
            }
        }

        protected ScramMechanism(string user, string password)
        {
            ArgumentGuard.NotNullOrEmpty(user, ____00._0(""));
            ArgumentGuard.NotNull(password, ____00._0(""));
            this.user = user;
            this.password = password;
        }

        /// <summary>
        /// Replaces each ',' and '=' in the user name with a fixed escape string, because those
        /// characters delimit attributes in the messages; every other character is copied
        /// unchanged.
        /// </summary>
        private static string EscapeUserName(string text)
        {
            StringBuilder builder = new StringBuilder();
            foreach (char c in text)
            {
                switch (c)
                {
                    case ',':
                        builder.Append(____00._0(""));
                        continue;
                    case '=':
                        builder.Append(____00._0(""));
                        continue;
                }

                builder.Append(c);
            }

            return builder.ToString();
        }

        private byte[] ComputeHmac(byte[] key, byte[] data)
        {
            using (KeyedHashAlgorithm hmac = this.CreateHMAC(key))
            {
                return hmac.ComputeHash(data);
            }
        }

        /// <summary>
        /// A single HMAC instance, keyed with the password, computes U1 = HMAC(salt + big-endian
        /// 1). Each further Ui is the HMAC of U(i-1) and is combined into result through
        /// ByteArrays.XorInto. With iterations 1 the loop does not run, and U1 is returned.
        /// </summary>
        private byte[] Hi(byte[] password, byte[] salt, int iterations)
        {
            using (KeyedHashAlgorithm hmac = this.CreateHMAC(password))
            {
                byte[] saltWithIndex = new byte[salt.Length + 4];
                Buffer.BlockCopy(salt, 0, saltWithIndex, 0, salt.Length);
                // The last four bytes hold the block index 1, most significant byte first.
                saltWithIndex[saltWithIndex.Length - 4] = 0;
                saltWithIndex[saltWithIndex.Length - 3] = 0;
                saltWithIndex[saltWithIndex.Length - 2] = 0;
                saltWithIndex[saltWithIndex.Length - 1] = 1;
                byte[] previous = hmac.ComputeHash(saltWithIndex);
                byte[] result = previous;
                for (int iteration = 1; iteration < iterations; iteration++)
                {
                    byte[] next = hmac.ComputeHash(previous);
                    ByteArrays.XorInto(next, result);
                    previous = next;
                }

                return result;
            }
        }

        /// <summary>
        /// Splits on ',' and then only at the first '=', so values can contain '='. For example,
        /// "a=1,b=xy==" gives a→"1" and b→"xy==". Items without '=' are skipped, and a repeated
        /// name makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private static Dictionary<string, string> ParseAttributes(string text)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (string item in text.Split(','))
            {
                string[] parts = item.Split(new[] { '=' }, 2);
                if (parts.Length >= 2)
                {
                    attributes.Add(parts[0], parts[1]);
                }
            }

            return attributes;
        }

        protected override byte[] ChallengeInternal(byte[] challenge)
        {
            byte[] signature;
            switch (this.state)
            {
                case LoginState.Initial:
                    // A nonce set through SetClientNonce is kept; only when none is set is an
                    // 18-unit nonce generated.
                    this.clientNonce = (this.clientNonce) ?? NonceGenerator.Generate(18);
                    this.clientFirstBare = ____00._0("") + ScramMechanism.EscapeUserName(SaslPrep.Prepare(this.user)) + ____00._0("") + this.clientNonce;
                    this.state = LoginState.Final;
                    return Encoding.UTF8.GetBytes(____00._0("") + this.clientFirstBare);
                case LoginState.Final:
                    string serverFirst = Encoding.UTF8.GetString(challenge);
                    Dictionary<string, string> attributes = ParseAttributes(serverFirst);
                    string salt;
                    if (!attributes.TryGetValue(____00._0(""), out salt))
                    {
                        throw new AuthenticationException(____00._0(""));
                    }

                    string serverNonce;
                    if (!attributes.TryGetValue(____00._0(""), out serverNonce))
                    {
                        throw new AuthenticationException(____00._0(""));
                    }

                    string iterationText;
                    if (!attributes.TryGetValue(____00._0(""), out iterationText))
                    {
                        throw new AuthenticationException(____00._0(""));
                    }

                    // The server nonce has to extend the client nonce, compared ordinally, before
                    // any key is derived.
                    if (!serverNonce.StartsWith(this.clientNonce, StringComparison.Ordinal))
                    {
                        throw new AuthenticationException(____00._0(""));
                    }

                    int iterations;
                    // NumberStyles.None rejects signs, spaces and separators, so "4096" parses but
                    // " 4096" and "+4096" fail. Overflow also fails, and values below 1 are
                    // refused.
                    if (!int.TryParse(iterationText, NumberStyles.None, CultureInfo.InvariantCulture, out iterations) || iterations < 1)
                    {
                        throw new AuthenticationException(____00._0(""));
                    }

                    // The salt is base64-decoded here, so a malformed salt throws FormatException
                    // rather than AuthenticationException.
                    byte[] passwordBytes = Encoding.UTF8.GetBytes(SaslPrep.Prepare(this.password));
                    this.saltedPassword = this.Hi(passwordBytes, Convert.FromBase64String(salt), iterations);
                    string clientFinalWithoutProof = ____00._0("") + Convert.ToBase64String(Encoding.ASCII.GetBytes(____00._0(""))) + ____00._0("") + serverNonce;
                    // The server's first message goes into the auth message exactly as received,
                    // and the result is stored because Validate signs the same bytes.
                    this.authMessage = Encoding.UTF8.GetBytes(this.clientFirstBare + ____00._0("") + serverFirst + ____00._0("") + clientFinalWithoutProof);
                    // The client key is an HMAC of a fixed label under the salted password. The
                    // signature is an HMAC of the auth message under the hash of that key. Their
                    // XOR becomes the proof, reusing the clientKey variable.
                    byte[] clientKey = this.ComputeHmac(this.saltedPassword, Encoding.ASCII.GetBytes(____00._0("")));
                    signature = this.ComputeHmac(Hash(clientKey), this.authMessage);
                    clientKey = ByteArrays.Xor(clientKey, signature);
                    this.state = LoginState.Validate;
                    return Encoding.UTF8.GetBytes(clientFinalWithoutProof + ____00._0("") + Convert.ToBase64String(clientKey));
                case LoginState.Validate:
                    string serverFinal = Encoding.UTF8.GetString(challenge);
                    if (!serverFinal.StartsWith(____00._0(""), StringComparison.Ordinal))
                    {
                        throw new AuthenticationException(____00._0(""));
                    }

                    // Everything from the third character on is decoded as base64.
                    signature = Convert.FromBase64String(serverFinal.Substring(2));
                    // The server key comes from the same salted password. The expected signature
                    // covers the auth message stored in the Final step, so Final must have run
                    // first.
                    byte[] serverKey = this.ComputeHmac(this.saltedPassword, Encoding.ASCII.GetBytes(____00._0("")));
                    byte[] expectedSignature = this.ComputeHmac(serverKey, this.authMessage);
                    if (!ByteArrays.AreEqual(signature, expectedSignature))
                    {
                        throw new AuthenticationException(____00._0(""));
                    }

                    base.IsCompleted = true;
                    // Returning null makes the base GetResponse send its fixed string for this
                    // last step.
                    return null;
                default:
                    // Reachable only if state holds a value outside the three enum members.
                    throw new IndexOutOfRangeException(____00._0(""));
            }
        }

        /// <summary>
        /// The nonce is used verbatim, and only if set before the first step. Because Reset clears
        /// it, it must be set again after each Reset.
        /// </summary>
        public void SetClientNonce(string nonce)
        {
            this.clientNonce = nonce;
        }

        public override void Reset()
        {
            this.state = LoginState.Initial;
            this.clientFirstBare = null;
            this.saltedPassword = null;
            this.clientNonce = null;
            this.authMessage = null;
            base.Reset();
        }
    }

    /// <summary>
    /// A SCRAM variant built on HMAC-SHA-1 and SHA-1.
    /// </summary>
    internal class ScramSha1Mechanism : ScramMechanism
    {
        public ScramSha1Mechanism(string user, string password)
            : base(user, password)
        {}

        public override string Name
        {
            get
            {
                return ____00._0("");
            }
        }

        protected override KeyedHashAlgorithm CreateHMAC(byte[] key)
        {
            return new HMACSHA1(key);
        }

        protected override byte[] Hash(byte[] data)
        {
            using (SHA1 sha = SHA1.Create())
            {
                return sha.ComputeHash(data);
            }
        }
    }

    /// <summary>
    /// A SCRAM variant built on HMAC-SHA-256 and SHA-256.
    /// </summary>
    internal class ScramSha256Mechanism : ScramMechanism
    {
        public ScramSha256Mechanism(string user, string password)
            : base(user, password)
        {}

        public override string Name
        {
            get
            {
                return ____00._0("");
            }
        }

        protected override KeyedHashAlgorithm CreateHMAC(byte[] key)
        {
            return new HMACSHA256(key);
        }

        protected override byte[] Hash(byte[] data)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(data);
            }
        }
    }

    /// <summary>
    /// A SCRAM variant built on HMAC-SHA-512 and SHA-512.
    /// </summary>
    internal class ScramSha512Mechanism : ScramMechanism
    {
        public ScramSha512Mechanism(string user, string password)
            : base(user, password)
        {}

        public override string Name
        {
            get
            {
                return ____00._0("");
            }
        }

        protected override KeyedHashAlgorithm CreateHMAC(byte[] key)
        {
            return new HMACSHA512(key);
        }

        protected override byte[] Hash(byte[] data)
        {
            using (SHA512 sha = SHA512.Create())
            {
                return sha.ComputeHash(data);
            }
        }
    }
}
