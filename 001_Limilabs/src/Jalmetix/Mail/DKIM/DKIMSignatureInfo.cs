namespace Limilabs.Mail.DKIM
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The tags of a DKIM-Signature header (RFC 6376 3.5): who signs (d=, s=, i=), how (a=, c=,
    /// l=), what (h=, bh=), when (t=, x=) and the signature itself (b=).
    /// </summary>
    [Serializable]
    public class DKIMSignatureInfo
    {
        private byte[] _signature;

        /// <summary>
        /// A new signature: version 1, the SHA256 algorithm, relaxed/relaxed canonicalization and
        /// the usual headers to sign.
        /// </summary>
        public DKIMSignatureInfo()
        {
            Version = "1";
            HashAlgorithm = DKIMHashAlgorithm.SHA256;
            HeaderCanonicalization = CanonicalizationType.Relaxed;
            BodyCanonicalization = CanonicalizationType.Relaxed;
            SignedHeaders = new List<string> { "From", "To", "Cc", "Subject", "Date", "Message-ID", "Reply-To", "MIME-Version", "Content-Type" };
        }

        /// <summary>v= tag; only "1" is valid.</summary>
        public string Version { get; set; }

        /// <summary>a= tag: signing algorithm.</summary>
        public DKIMHashAlgorithm HashAlgorithm { get; set; }

        /// <summary>a= tag as text; a predefined algorithm of that name is preferred.</summary>
        public string HashAlgorithmName
        {
            get { return HashAlgorithm == null ? null : HashAlgorithm.Name; }
            set { HashAlgorithm = ParseAlgorithm(value); }
        }

        /// <summary>c= tag, header part.</summary>
        public CanonicalizationType HeaderCanonicalization { get; set; }

        /// <summary>c= tag, body part.</summary>
        public CanonicalizationType BodyCanonicalization { get; set; }

        /// <summary>d= tag: the signing domain, where the key is published.</summary>
        public string Domain { get; set; }

        /// <summary>s= tag: selector of the key under Domain.</summary>
        public string Selector { get; set; }

        /// <summary>i= tag: the signing identity, optional; Domain or one of its subdomains.</summary>
        public string Identity { get; set; }

        /// <summary>h= tag: names of the signed header fields, in signing order.</summary>
        public List<string> SignedHeaders { get; set; }

        /// <summary>l= tag: number of canonicalized body bytes hashed; null for the whole body.</summary>
        public int? Length { get; set; }

        /// <summary>t= tag: signing time, optional.</summary>
        public DateTime? Timestamp { get; set; }

        /// <summary>x= tag: expiration time, optional.</summary>
        public DateTime? Expiration { get; set; }

        /// <summary>bh= tag: hash of the canonicalized body.</summary>
        public byte[] BodyHash { get; set; }

        /// <summary>Whether b= carries the signature; false renders an empty b=.</summary>
        public bool IsSigned { get; set; }

        /// <summary>b= tag: the signature; setting a non-empty one sets IsSigned.</summary>
        public byte[] Signature
        {
            get { return _signature; }
            set
            {
                _signature = value;
                IsSigned = value != null && value.Length > 0;
            }
        }

        /// <summary>b= tag in Base64; empty when there is no signature.</summary>
        public string EncodedSignature
        {
            get { return _signature == null ? string.Empty : Convert.ToBase64String(_signature); }
            set { Signature = string.IsNullOrEmpty(value) ? null : Convert.FromBase64String(value); }
        }

        /// <summary>
        /// True when the tags allow verification (RFC 6376 6.1.1): version 1, a hash that can be
        /// created, known canonicalizations, domain, selector, From among the signed headers, a body
        /// hash, an identity within the domain, not expired; and, when <paramref name="signed"/>,
        /// a signature.
        /// </summary>
        public bool IsValid(bool signed)
        {
            if (Version != "1" || HeaderCanonicalization == null || BodyCanonicalization == null)
                return false;
            if (string.IsNullOrEmpty(Domain) || string.IsNullOrEmpty(Selector) || BodyHash == null)
                return false;
            if (SignedHeaders == null || !SignedHeaders.Exists(x => string.Equals(x.Trim(), "From", StringComparison.OrdinalIgnoreCase)))
                return false;
            if (Length < 0 || (signed && !IsSigned))
                return false;
            if (Identity != null && !IsWithinDomain(Identity))
                return false;
            if (Expiration != null && (Expiration < DateTime.UtcNow || Expiration < Timestamp))
                return false;
            if (HashAlgorithm == null)
                return false;
            using (System.Security.Cryptography.HashAlgorithm hash = HashAlgorithm.CreateHash())
                return hash != null;
        }

        private bool IsWithinDomain(string identity)
        {
            string host = identity.Substring(identity.LastIndexOf('@') + 1);
            return string.Equals(host, Domain, StringComparison.OrdinalIgnoreCase)
                || host.EndsWith("." + Domain, StringComparison.OrdinalIgnoreCase);
        }

        private static DKIMHashAlgorithm ParseAlgorithm(string name)
        {
            if (name == null)
                return null;
            foreach (DKIMHashAlgorithm known in new[] { DKIMHashAlgorithm.SHA256, DKIMHashAlgorithm.SHA1 })
            {
                if (string.Equals(known.Name, name, StringComparison.OrdinalIgnoreCase))
                    return known;
            }
            return DKIMHashAlgorithm.Parse(name);
        }
    }
}
