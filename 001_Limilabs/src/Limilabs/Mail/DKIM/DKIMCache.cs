/*
 * Stores hash results in a list and returns the first entry whose canonicalization and hash
 * algorithm equal a signature's header canonicalization and hash algorithm.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.DKIM
{
    [Serializable]
    class DKIMCache
    {
        readonly List<DKIMCacheKey> cache = new List<DKIMCacheKey>();

        public void Add(DKIMCacheKey dkimCacheKey)
        {
            cache.Add(dkimCacheKey);
        }

        public DKIMCacheKey Lookup(DKIMSignatureInfo info)
        {
            CanonicalizationType canonicalization = info.HeaderCanonicalization;
            DKIMHashAlgorithm algorithm = info.HashAlgorithm;

            // Returns null when no entry matches; with duplicates, the earliest added wins.
            return cache.Find(
                delegate(DKIMCacheKey x) { return x.Canonicalization == canonicalization && x.Algorithm == algorithm; });
        }
    }
}
