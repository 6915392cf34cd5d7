/*
 * Provides three shared constants, Simple, Relaxed and Nowsp, each built from a fixed name. The
 * internal constructor stops other assemblies from adding more.
 */
namespace Jalmetix.Mail.DKIM
{
    using System;

    [Serializable]
    public class CanonicalizationType : BasicConstant
    {
        internal CanonicalizationType(string name)
            : base(name)
        {}

        public static CanonicalizationType Simple = new CanonicalizationType(hv.avv(-1291994337));

        public static CanonicalizationType Relaxed = new CanonicalizationType(hv.avv(-1291994264));

        public static CanonicalizationType Nowsp = new CanonicalizationType(hv.avv(-1291994246));
    }
}
