using System;
using System.Collections.Generic;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// Finds the components of one kind (BEGIN:name ... END:name) directly inside a list of content
    /// lines and returns the lines of each, without its BEGIN and END lines. Blocks nested deeper,
    /// or inside components of another kind, are not returned on their own but stay inside their
    /// parent's lines.
    /// </summary>
    internal class NestedHeaderParser
    {
        public List<List<CalendarHeader>> ParseNestedCalendarHeaders(List<CalendarHeader> headers, string name)
        {
            List<List<CalendarHeader>> result = new List<List<CalendarHeader>>();
            List<CalendarHeader> current = null;
            int depth = 0;

            foreach (CalendarHeader header in headers)
            {
                if (header.Key == Constants.BEGIN)
                {
                    if (depth == 0 && string.Equals(Trim(header.Value), name, StringComparison.OrdinalIgnoreCase))
                    {
                        current = new List<CalendarHeader>();
                        depth = 1;
                        continue;
                    }
                    depth++;
                }
                else if (header.Key == Constants.END && depth > 0)
                {
                    depth--;
                    if (depth == 0)
                    {
                        if (current != null)
                            result.Add(current);
                        current = null;
                        continue;
                    }
                }

                if (current != null)
                    current.Add(header);
            }

            // A block that is not closed still counts, with the lines up to the end.
            if (current != null)
                result.Add(current);
            return result;
        }

        static string Trim(string value)
        {
            return value == null ? null : value.Trim();
        }
    }
}
