/*
 * Provides the two shared values Start and End; the internal constructor stops other assemblies
 * from creating more.
 */
namespace Limilabs.Mail.Appointments
{
    using System;

    [Serializable]
    public class RelativeTo : BasicConstant
    {
        internal RelativeTo(string name)
            : base(name)
        {}

        public static RelativeTo Start = new RelativeTo(hv.avv(-1291994314));

        public static RelativeTo End = new RelativeTo(hv.avv(-1291993800));
    }
}
