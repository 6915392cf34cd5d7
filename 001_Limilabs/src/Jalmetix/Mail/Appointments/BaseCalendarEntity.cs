using System;
using System.Collections.Generic;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// A calendar component (VCALENDAR, VEVENT, VALARM, VTIMEZONE, STANDARD, DAYLIGHT): writes its
    /// properties between BEGIN:name and END:name, followed by its nested components, and reads
    /// them back from the lines of its block.
    /// </summary>
    [Serializable]
    public abstract class BaseCalendarEntity
    {
        readonly string entityName;
        readonly List<string> additionalLines = new List<string>();

        internal BaseCalendarEntity(string entityName)
        {
            this.entityName = entityName;
        }

        /// <summary>
        /// The component name written after BEGIN and END.
        /// </summary>
        internal string EntityName
        {
            get { return entityName; }
        }

        /// <summary>
        /// Takes extra raw content lines (for example X- properties) that are written unchanged
        /// into this component, after its own properties. Blank lines are dropped; each call
        /// replaces the lines given before.
        /// </summary>
        internal virtual void ParseBasic(List<string> lines)
        {
            additionalLines.Clear();
            if (lines == null)
                return;
            foreach (string line in lines)
            {
                if (!string.IsNullOrEmpty(line) && line.Trim().Length > 0)
                    additionalLines.Add(line);
            }
        }

        /// <summary>
        /// Adds this component's own properties, without BEGIN/END and nested components.
        /// </summary>
        internal abstract void Render(List<CalendarHeader> headers);

        /// <summary>
        /// Reads this component from the lines between its BEGIN and END, nested blocks included.
        /// </summary>
        internal abstract void Parse(List<CalendarHeader> headers);

        /// <summary>
        /// Adds the whole block: BEGIN, own properties, extra lines, nested components, END.
        /// </summary>
        internal void RenderBlock<T>(List<CalendarHeader> headers, IEnumerable<T> nested)
            where T : BaseCalendarEntity
        {
            headers.Add(new CalendarHeader(Constants.BEGIN, EntityName));
            Render(headers);
            foreach (string line in additionalLines)
            {
                CalendarHeader header = CalendarHeader.Parse(line);
                if (header != null)
                    headers.Add(header);
            }
            foreach (T entity in nested)
                entity.RenderBlock(headers, new T[0]);
            headers.Add(new CalendarHeader(Constants.END, EntityName));
        }
    }
}
