/*
 * Offers tentative, confirmed and canceled event statuses as shared instances, each built once
 * when the type initializes.
 */
using System;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// Event staus
    /// </summary>
    [Serializable]
    public class EventStatus : BasicConstant
    {
        /// <summary>
        /// Internal, so code outside this assembly cannot create new statuses.
        /// </summary>
        internal EventStatus(string value)
            : base(value) { }

        public static EventStatus Tentative = new EventStatus("");

        public static EventStatus Confirmed = new EventStatus("");

        public static EventStatus Canceled = new EventStatus("");

    }
}
