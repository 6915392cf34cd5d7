using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// Reads iCalendar text (RFC 5545) into an Appointment: unfolds the lines, parses each content
    /// line and reads the first VCALENDAR block.
    /// </summary>
    public static class CalendarDeserializer
    {
        /// <summary>
        /// Lines that are not content lines are skipped. Text without a VCALENDAR block is read as
        /// if its lines were the calendar's.
        /// </summary>
        public static Appointment Deserialize(string text)
        {
            Check.Argument(text, "text");

            List<CalendarHeader> headers = new List<CalendarHeader>();
            foreach (string line in UnfoldLines(text))
            {
                CalendarHeader header = CalendarHeader.Parse(line);
                if (header != null)
                    headers.Add(header);
            }

            List<List<CalendarHeader>> calendars = new NestedHeaderParser().ParseNestedCalendarHeaders(
                headers, Constants.BEGIN_VCALENDAR);

            Appointment appointment = new Appointment();
            appointment.Parse(calendars.Count > 0 ? calendars[0] : headers);
            return appointment;
        }

        /// <summary>
        /// Joins each line that starts with a space or tab to the line before it, dropping that
        /// first character (RFC 5545 section 3.1). Empty lines are dropped.
        /// </summary>
        static List<string> UnfoldLines(string text)
        {
            List<string> lines = new List<string>();
            StringBuilder current = null;
            StringReader reader = new StringReader(text);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Length > 0 && (line[0] == ' ' || line[0] == '\t') && current != null)
                {
                    current.Append(line, 1, line.Length - 1);
                    continue;
                }
                if (current != null && current.Length > 0)
                    lines.Add(current.ToString());
                current = new StringBuilder(line);
            }
            if (current != null && current.Length > 0)
                lines.Add(current.ToString());
            return lines;
        }
    }
}
