using System;
using System.Globalization;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// A DATE or DATE-TIME value of the calendar (RFC 5545 sections 3.3.4 and 3.3.5), with the time
    /// zone id of its TZID parameter. Renders and parses the UTC form (20240131T083000Z), the local
    /// form with a TZID (20240131T093000) and the whole-day form (20240131).
    /// </summary>
    [Serializable]
    internal class ICalendarDate
    {
        const string UtcFormat = "yyyyMMdd'T'HHmmss'Z'";
        const string LocalFormat = "yyyyMMdd'T'HHmmss";
        const string DateFormat = "yyyyMMdd";

        readonly DateTime date;
        readonly string timeZoneId;
        readonly bool allDay;

        /// <summary>
        /// With a time zone id the date is written as the wall-clock time in that zone; without
        /// one it is converted to UTC. A whole-day date keeps only the date part.
        /// </summary>
        public ICalendarDate(DateTime date, string timeZoneId, bool allDay)
        {
            this.date = date;
            this.timeZoneId = timeZoneId;
            this.allDay = allDay;
        }

        /// <summary>
        /// The date: of kind Utc when it was given in UTC, otherwise the wall-clock time of the
        /// time zone (or of no zone at all) as written.
        /// </summary>
        public DateTime GetDate()
        {
            return date;
        }

        /// <summary>
        /// The TZID parameter without quotes, or null.
        /// </summary>
        public string GetTimezone()
        {
            return timeZoneId;
        }

        public CalendarHeader GetCalendarHeader(string key)
        {
            CalendarHeader header = new CalendarHeader(key);
            if (allDay)
            {
                header.Parameters[Constants.VALUE] = Constants.VALUE_DATE;
                header.Value = date.ToString(DateFormat, CultureInfo.InvariantCulture);
            }
            else if (timeZoneId != null)
            {
                header.Parameters[Constants.TZID] = timeZoneId;
                header.Value = FormatLocalDate(date);
            }
            else
            {
                header.Value = FormatDate(date.ToUniversalTime());
            }
            return header;
        }

        /// <summary>
        /// Formats a UTC date-time, e.g. 20240131T083000Z. The date is not converted here.
        /// </summary>
        public static string FormatDate(DateTime utc)
        {
            return utc.ToString(UtcFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Formats a date-time without a zone, e.g. 20240131T093000.
        /// </summary>
        internal static string FormatLocalDate(DateTime date)
        {
            return date.ToString(LocalFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses any of the three forms; returns null for null or for text in no known form. A
        /// trailing Z gives a date of kind Utc.
        /// </summary>
        public static DateTime? GetDate(string value)
        {
            if (value == null)
                return null;
            value = value.Trim();

            DateTime result;
            if (DateTime.TryParseExact(value, UtcFormat, CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out result))
                return DateTime.SpecifyKind(result, DateTimeKind.Utc);
            if (DateTime.TryParseExact(value, LocalFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                return result;
            if (DateTime.TryParseExact(value, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                return result;
            return null;
        }

        /// <summary>
        /// Reads a date property; returns null when its value is in no known form.
        /// </summary>
        internal static ICalendarDate Parse(CalendarHeader header)
        {
            DateTime? value = GetDate(header.Value);
            if (value == null)
                return null;

            string timeZone = header.GetParameter(Constants.TZID);
            if (timeZone != null)
                timeZone = timeZone.Trim('"');
            bool wholeDay = string.Equals(header.GetParameter(Constants.VALUE), Constants.VALUE_DATE,
                StringComparison.OrdinalIgnoreCase) || header.Value.Trim().Length == DateFormat.Length;
            return new ICalendarDate(value.Value, timeZone, wholeDay);
        }
    }
}
