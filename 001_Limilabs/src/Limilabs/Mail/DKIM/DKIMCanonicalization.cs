/*
 * Canonicalizes a body buffer with the chosen type, hashes at most a given number of the resulting
 * bytes in 4096-byte chunks, and returns the digest in a DKIMCacheKey.
 */
using System.Security.Cryptography;

namespace Limilabs.Mail.DKIM
{
    class DKIMCanonicalization
    {
        readonly ByteBuffer _buffer;
        readonly int _maxLength;

        public DKIMCanonicalization(ByteBuffer body, int? maxLength)
        {
            // A null body is hashed as empty input, and a missing limit means no limit.
            _buffer = body ?? (ByteBuffer)new byte[0];
            _maxLength = maxLength ?? int.MaxValue;
        }

        public DKIMCacheKey Hash(DKIMHashAlgorithm algorithm, CanonicalizationType canonicalization)
        {
            algorithm.MustNotBeNull("algorithm");
            canonicalization.MustNotBeNull("canonicalization");

            ICanonicalizationStream stream = DKIMCompleteCanonicalizationFactory.Create(_buffer, canonicalization);
            HashAlgorithm hasher = algorithm.Hasher();

            var buffer = new byte[4096];
            int byteCount;
            int count = 0;
            while ((byteCount = stream.Read(buffer)) > 0)
            {
                // Hashes only the part of this chunk that still fits under the limit; e.g. with
                // limit 5000 and two full reads, 4096 bytes are hashed, then 904, then none.
                int length = _maxLength - count;

                if (length > byteCount)
                    length = byteCount;

                if (length > 0)
                {
                    hasher.TransformBlock(buffer, 0, length, buffer, 0);
                }

                // Grows by the whole chunk, so Length reports the full canonicalized size, not
                // just the hashed part.
                count += byteCount;
            }

            // Finishing with an empty final block completes the digest so that Hash can be read.
            hasher.TransformFinalBlock(buffer, 0, 0);

            return new DKIMCacheKey
            {
                Canonicalization = canonicalization,
                Algorithm = algorithm,
                Length = count,
                Hash = hasher.Hash
            };
        }
    }
}
