using System;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// Enum Frequency.
    /// </summary>
    [Serializable]
    public class Frequency : BasicConstant 
    {
        internal Frequency(string value)
            : base(value) { }

        ///<summary>
        ///The <code>SECONDLY</code> frequency.
        ///</summary>
        public static readonly Frequency Secondly = new Frequency("");

        ///<summary>
        ///The <code>MINUTELY</code> frequency.
        ///</summary>
        public static readonly Frequency Minutely = new Frequency("");

        ///<summary>
        ///The <code>HOURLY</code> frequency.
        ///</summary>
        public static readonly Frequency Hourly = new Frequency("");

        ///<summary>
        ///The <code>DAILY</code> frequency.
        ///</summary>
        public static readonly Frequency Daily = new Frequency("");

        ///<summary>
        ///The <code>WEEKLY</code> frequency.
        ///</summary>
        public static readonly Frequency Weekly = new Frequency("");

        ///<summary>
        ///The <code>MONTHLY</code> frequency.
        ///</summary>
        public static readonly Frequency Monthly = new Frequency("");

        ///<summary>
        ///The <code>YEARLY</code> frequency.
        ///</summary>
        public static readonly Frequency Yearly = new Frequency("");

    }
}
