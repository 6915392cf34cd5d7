namespace Limilabs.Mail.DKIM
{
    using System;
    using System.Security.Cryptography;
    using Limilabs.Client;

    [Serializable]
    public class DKIMHashAlgorithm : BasicConstant
    {
        private string hashName;

        /// <summary>
        /// hz.awe checks the hash name argument before it is stored.
        /// </summary>
        private DKIMHashAlgorithm(string name, string hashName)
            : base(name)
        {
            hz.awe(hashName, hv.avv(-1291994298));

            this.SetHashName(hashName);
        }

        /// <summary>
        /// Each algorithm pairs the signature-header name with the name passed to
        /// HashAlgorithm.Create.
        /// </summary>
        public static DKIMHashAlgorithm SHA1 = new DKIMHashAlgorithm(hv.avv(-1291995124),
            hv.avv(-1291995105));

        public static DKIMHashAlgorithm SHA256 = new DKIMHashAlgorithm(hv.avv(-1291995030),
            hv.avv(-1291995013));

        internal string crn()
        {
            return this.hashName;
        }

        /// <summary>
        /// The name passed to HashAlgorithm.Create and to RSA SignData/VerifyData.
        /// </summary>
        public string HashName
        {
            get { return this.crn(); }
        }

        /// <summary>
        /// The signature-header name of the algorithm matching a key's SignatureAlgorithm.
        /// </summary>
        public static string GetName(string signatureAlgorithm)
        {
            return crp(signatureAlgorithm).Name;
        }

        /// <summary>
        /// The algorithm named by a signature header's a= tag.
        /// </summary>
        internal static DKIMHashAlgorithm Parse(string value)
        {
            return cro(value);
        }

        /// <summary>
        /// A new hasher for this algorithm, or null when it cannot be created.
        /// </summary>
        internal HashAlgorithm CreateHash()
        {
            return this.cro();
        }

        private void SetHashName(string value)
        {
            this.hashName = value;
        }

        /// <summary>
        /// Builds an ad hoc algorithm from any name: lowercased, with one fixed substring removed
        /// to form the hash name.
        /// </summary>
        internal static DKIMHashAlgorithm cro(string value)
        {
            value = value.ToLowerInvariant();
            return new DKIMHashAlgorithm(value, value.Replace(hv.avv(-1291994288), string.Empty));
        }

        /// <summary>
        /// Any unrecognised value, including null, falls back to SHA1 instead of failing.
        /// </summary>
        internal static DKIMHashAlgorithm crp(string value)
        {
            if (value == hv.avv(-1291994273))
                return DKIMHashAlgorithm.SHA1;
            if (value == hv.avv(-1291994996))
                return DKIMHashAlgorithm.SHA256;

            return DKIMHashAlgorithm.SHA1;
        }

        /// <summary>
        /// Returns null rather than throwing when the hash cannot be created, so callers must check
        /// the result.
        /// </summary>
        internal HashAlgorithm cro()
        {
            try
            {
                return HashAlgorithm.Create(this.crn());
            }
            catch (Exception exception)
            {
                Log.Write(hv.avv(-1291994940) + this.crn() + hv.avv(-1291995088) + exception);
            }

            return null;
        }
    }
}
