using System;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// Recurrence interval unit. The names written into the calendar text are the uppercase values.
    /// </summary>
    [Serializable]
    public class Frequency : BasicConstant
    {

        /// <summary>
        /// Internal, so callers pick from the fields below, while parsing can make other values.
        /// </summary>
        internal Frequency(string value)
            : base(value)
        {
        }

        /// <summary>
        /// Specifies a recurring rule for DTSTART, and every second thereafter.
        /// </summary>
        public static readonly Frequency Secondly = new Frequency("SECONDLY");
        /// <summary>
        /// Specifies a recurring rule for DTSTART, and every minute thereafter.
        /// </summary>
        public static readonly Frequency Minutely = new Frequency("MINUTELY");
        /// <summary>
        /// Specifies a recurring rule for DTSTART, and every hour thereafter.
        /// </summary>
        public static readonly Frequency Hourly = new Frequency("HOURLY");
        /// <summary>
        /// Specifies a recurring rule for DTSTART, and every day thereafter.
        /// </summary>
        public static readonly Frequency Daily = new Frequency("DAILY");
        /// <summary>
        /// Specifies a recurring rule for DTSTART, and every week thereafter.
        /// </summary>
        public static readonly Frequency Weekly = new Frequency("WEEKLY");
        /// <summary>
        /// Specifies a recurring rule for DTSTART, and every month thereafter.
        /// </summary>
        public static readonly Frequency Monthly = new Frequency("MONTHLY");
        /// <summary>
        /// Specifies a recurring rule for DTSTART, and every year thereafter.
        /// </summary>
        public static readonly Frequency Yearly = new Frequency("YEARLY");

    }

}
