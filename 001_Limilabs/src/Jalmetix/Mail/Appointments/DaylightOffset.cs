namespace Limilabs.Mail.Appointments
{
    using System;

    /// <summary>
    /// The daylight-saving-time block (DAYLIGHT) of a time zone.
    /// </summary>
    [Serializable]
    public class DaylightOffset : BaseTimeZoneOffset
    {
        public DaylightOffset()
            : base("DAYLIGHT")
        {}

        /// <summary>
        /// Copies the offset data from any base offset into a new daylight block.
        /// </summary>
        internal DaylightOffset(BaseTimeZoneOffset entity)
            : this()
        {
            this.Copy(entity);
        }
    }
}
