/*
 * Picks the stream that canonicalizes a byte buffer for a given type, and throws
 * ArgumentOutOfRangeException when the type equals none of the three known constants.
 */
using System;

namespace Limilabs.Mail.DKIM
{
    static class DKIMCompleteCanonicalizationFactory
    {
        public static ICanonicalizationStream Create(ByteBuffer dkimCanonicalization, CanonicalizationType canonicalization)
        {
            // A null buffer is rejected before the type is looked at.
            dkimCanonicalization.MustNotBeNull("dkimCanonicalization");

            if (canonicalization == CanonicalizationType.Simple)
                return new SimpleCanonicalizationStream(dkimCanonicalization);

            if (canonicalization == CanonicalizationType.Relaxed)
                return new RelaxedCanonicalizationStream(dkimCanonicalization);

            if (canonicalization == CanonicalizationType.Nowsp)
                return new NowspCanonicalizationStream(dkimCanonicalization);

            throw new ArgumentOutOfRangeException("Unknown canonicalization type: " + canonicalization);
        }
    }
}
