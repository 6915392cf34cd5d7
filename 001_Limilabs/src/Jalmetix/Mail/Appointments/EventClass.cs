using System;

namespace Limilabs.Mail.Appointments {
    /// <summary>
    /// Access classification that can be specified for an event.
    /// </summary>
    [Serializable]
    public class EventClass : BasicConstant
    {

        /// <summary>
        /// Any string can be wrapped, so a parsed value is a new instance and may not be the same
        /// object as a field below.
        /// </summary>
        internal EventClass(string value)
            : base(value)
        {
        }

        /// <summary>
        /// The default property value is public.
        /// </summary>
        public static EventClass Public = new EventClass("PUBLIC");
        /// <summary>
        /// The default property is private.
        /// </summary>
        public static EventClass Private = new EventClass("PRIVATE");
        /// <summary>
        /// Office client calendars can specify free/busy information and
        /// subject/location information that are meaningful to the recipient of
        /// this information.
        /// </summary>
        public static EventClass Confidential = new EventClass("CONFIDENTIAL");

    }

}
