using System;
using System.Collections.Generic;
using System.Globalization;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// Reads property values out of the content lines of one calendar component. Only the
    /// component's own properties are seen: lines inside nested BEGIN/END blocks (an alarm inside
    /// an event, for example) are skipped.
    /// </summary>
    internal class CalendarHeaderParser
    {
        readonly List<CalendarHeader> headers;

        public CalendarHeaderParser(List<CalendarHeader> headers)
        {
            this.headers = headers;
        }

        /// <summary>
        /// The component's own headers, without the lines of its nested blocks.
        /// </summary>
        public List<CalendarHeader> Own()
        {
            List<CalendarHeader> own = new List<CalendarHeader>();
            int depth = 0;
            foreach (CalendarHeader header in headers)
            {
                if (header.Key == Constants.BEGIN)
                {
                    depth++;
                    continue;
                }
                if (header.Key == Constants.END)
                {
                    if (depth > 0)
                        depth--;
                    continue;
                }
                if (depth == 0)
                    own.Add(header);
            }
            return own;
        }

        /// <summary>
        /// The first top-level header with this key, or null.
        /// </summary>
        CalendarHeader Find(string key)
        {
            return Own().Find(header => header.Key == key);
        }

        /// <summary>
        /// The value of the first property with this key, or null when there is none.
        /// </summary>
        public string GetValue(string key)
        {
            CalendarHeader header = Find(key);
            return header == null ? null : header.Value;
        }

        /// <summary>
        /// The integer value of the property, or null when it is absent or not a number.
        /// </summary>
        public int? GetInt(string key)
        {
            return ParseInt(GetValue(key));
        }

        /// <summary>
        /// The date of the property with its TZID, or null when it is absent or not a date.
        /// </summary>
        public ICalendarDate GetDate(string key)
        {
            CalendarHeader header = Find(key);
            return header == null ? null : ICalendarDate.Parse(header);
        }

        /// <summary>
        /// Parses an integer; null or text that is not a number gives null.
        /// </summary>
        internal static int? ParseInt(string value)
        {
            int result;
            if (value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            return null;
        }
    }
}
