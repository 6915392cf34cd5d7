namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// Names of the iCalendar (RFC 5545) components, properties and parameters, and the few fixed
    /// values the calendar classes write.
    /// </summary>
    internal static class Constants
    {
        // Component delimiters and component names
        public const string BEGIN = "BEGIN";
        public const string END = "END";
        public const string BEGIN_VCALENDAR = "VCALENDAR";
        public const string BEGIN_VEVENT = "VEVENT";
        public const string BEGIN_VALARM = "VALARM";

        // Calendar properties
        public const string PRODID = "PRODID";
        public const string VERSION = "VERSION";
        public const string METHOD = "METHOD";
        public const string VERSION_2_0 = "2.0";
        public const string DEFAULT_PRODUCT_ID = "-//Limilabs.Mail//Appointments//EN";

        // Event properties
        public const string UID = "UID";
        public const string CLASS = "CLASS";
        public const string STATUS = "STATUS";
        public const string DATESTAMP = "DTSTAMP";
        public const string DTSTART = "DTSTART";
        public const string DTEND = "DTEND";
        public const string PRIORITY = "PRIORITY";
        public const string SEQUENCE = "SEQUENCE";
        public const string SUMMARY = "SUMMARY";
        public const string DESCRIPTION = "DESCRIPTION";
        public const string LOCATION = "LOCATION";
        public const string ATTENDEE = "ATTENDEE";
        public const string ORGANIZER = "ORGANIZER";
        /// <summary>
        /// The recurrence rule property, whose value holds the FREQ part and the others.
        /// </summary>
        public const string FREQUENCY = "RRULE";

        // Alarm properties
        public const string ACTION = "ACTION";
        public const string TRIGGER = "TRIGGER";

        // Time zone offset properties
        public const string TZOFFSETFROM = "TZOFFSETFROM";
        public const string TZOFFSETTO = "TZOFFSETTO";
        public const string TZNAME = "TZNAME";

        // Parameters and their values
        public const string CN = "CN";
        public const string ROLE = "ROLE";
        public const string PARTSTAT = "PARTSTAT";
        public const string RSVP = "RSVP";
        public const string RELATED = "RELATED";
        public const string TZID = "TZID";
        public const string VALUE = "VALUE";
        public const string VALUE_DATE = "DATE";

        // Value prefixes and quoting
        public const string MAILTO = "MAILTO:";
        public const string STRING_BEGIN_QUOTE = "\"";
        public const string STRING_BEGIN_SMART_QUOTE = "\u201C";
    }
}
