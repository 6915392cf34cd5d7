/*
 * Offers public, private and confidential event classes as shared instances, each built once when
 * the type initializes.
 */
using System;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// Event class
    /// </summary>
    [Serializable]
    public class EventClass : BasicConstant
    {
        /// <summary>
        /// Internal, so only code in this assembly can create new event classes.
        /// </summary>
        internal EventClass(string value)
            : base(value) { }

        public static EventClass Public = new EventClass("");

        public static EventClass Private = new EventClass("");

        public static EventClass Confidential = new EventClass("");
    }
}
