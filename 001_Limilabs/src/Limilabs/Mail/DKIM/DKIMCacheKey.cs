/*
 * Carries one hashing result: the algorithm and canonicalization used, the digest bytes, and how
 * many canonicalized bytes were read, as DKIMCanonicalization.Hash fills it in.
 */
using System;

namespace Limilabs.Mail.DKIM
{
    [Serializable]
    class DKIMCacheKey
    {
        DKIMHashAlgorithm _algorithm;
        CanonicalizationType _canonicalization;
        byte[] _hash;
        private int _length;


        public DKIMHashAlgorithm Algorithm
        {
            get { return _algorithm; }
            set { _algorithm = value; }
        }


        public CanonicalizationType Canonicalization
        {
            get { return _canonicalization; }
            set { _canonicalization = value; }
        }


        public byte[] Hash
        {
            get { return _hash; }
            set { _hash = value; }
        }


        /// <summary>
        /// Counts every canonicalized byte read, including any past the length limit that were not
        /// hashed.
        /// </summary>
        public int Length
        {
            get { return _length; }
            set { _length = value; }
        }
    }
}
