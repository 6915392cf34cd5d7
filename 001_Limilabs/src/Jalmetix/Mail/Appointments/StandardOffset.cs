/*
 * A standard-time offset: the fixed name passed to the base marks this variant, and the internal
 * constructor fills it through Copy.
 */
namespace Limilabs.Mail.Appointments
{
    using System;

    [Serializable]
    public class StandardOffset : BaseTimeZoneOffset
    {
        public StandardOffset()
            : base(hv.avv(-1292002596))
        {}

        internal StandardOffset(BaseTimeZoneOffset entity)
            : this()
        {
            this.Copy(entity);
        }
    }
}
