using System;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// The status for an event.
    /// </summary>
    [Serializable]
    public class EventStatus : BasicConstant
    {

        /// <summary>
        /// Parsed statuses are new instances, so reference comparisons with the fields below may
        /// fail.
        /// </summary>
        internal EventStatus(string value)
            : base(value)
        {
        }

        /// <summary>
        /// Indicates event is tentative.
        /// </summary>
        public static EventStatus Tentative = new EventStatus("TENTATIVE");
        /// <summary>
        /// Indicates event is definite.
        /// </summary>
        public static EventStatus Confirmed = new EventStatus("CONFIRMED");
        /// <summary>
        /// Indicates event was canceled.
        /// </summary>
        public static EventStatus Canceled = new EventStatus("CANCELLED");

    }

}
