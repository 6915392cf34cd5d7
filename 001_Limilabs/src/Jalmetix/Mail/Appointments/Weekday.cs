using System;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// A day of the week in a recurrence rule: the two-letter code (MO, TU, ...), which in a BYDAY
    /// list may carry an occurrence number such as 1MO or -1FR.
    /// </summary>
    [Serializable]
    public class Weekday : BasicConstant
    {
        /// <summary>
        /// Keeps the value as written, so 1MO and MO are different values.
        /// </summary>
        internal Weekday(string value)
            : base(value)
        {
        }

        public static Weekday Monday = new Weekday("MO");
        public static Weekday Tuesday = new Weekday("TU");
        public static Weekday Wednesday = new Weekday("WE");
        public static Weekday Thursday = new Weekday("TH");
        public static Weekday Friday = new Weekday("FR");
        public static Weekday Saturday = new Weekday("SA");
        public static Weekday Sunday = new Weekday("SU");

        /// <summary>
        /// The form written in a BYDAY list.
        /// </summary>
        internal string Render()
        {
            return Name;
        }
    }
}
