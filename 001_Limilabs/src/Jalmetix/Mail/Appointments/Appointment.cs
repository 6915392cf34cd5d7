using System;
using System.Collections.Generic;
using System.Text;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// An iCalendar object (VCALENDAR, RFC 5545): the scheduling method, the time zones the events
    /// refer to and the events with their alarms. RenderFinal gives the calendar text.
    /// </summary>
    [Serializable]
    public class Appointment : BaseCalendarEntity
    {
        string productId;
        Method method;
        readonly List<Event> events = new List<Event>();
        readonly List<VTimeZone> timeZones = new List<VTimeZone>();

        /// <summary>
        /// A new appointment is a REQUEST with no events.
        /// </summary>
        public Appointment()
            : base(Constants.BEGIN_VCALENDAR)
        {
            ProductId = Constants.DEFAULT_PRODUCT_ID;
            Method = Method.Request;
        }

        /// <summary>
        /// Identifier of the product that created the calendar (PRODID).
        /// </summary>
        public string ProductId
        {
            get { return productId; }
            set { productId = value; }
        }

        /// <summary>
        /// Scheduling method (METHOD). Null leaves the property out.
        /// </summary>
        public Method Method
        {
            get { return method; }
            set { method = value; }
        }

        public List<Event> Events
        {
            get { return events; }
        }

        /// <summary>
        /// Time zones (VTIMEZONE) whose ids the events' start and end refer to.
        /// </summary>
        public List<VTimeZone> TimeZones
        {
            get { return timeZones; }
        }

        /// <summary>
        /// Creates a new event with the defaults of Event, adds it and returns it.
        /// </summary>
        public Event AddEvent()
        {
            Event e = new Event();
            Events.Add(e);
            return e;
        }

        /// <summary>
        /// Renders the whole calendar text, BEGIN:VCALENDAR to END:VCALENDAR, with CRLF line ends
        /// and long lines folded.
        /// </summary>
        public string RenderFinal()
        {
            List<CalendarHeader> headers = new List<CalendarHeader>();
            RenderBlock(headers, new BaseCalendarEntity[0]);

            StringBuilder sb = new StringBuilder();
            foreach (CalendarHeader header in headers)
            {
                string line = header.Render();
                if (line != null)
                    sb.Append(CalendarHeader.Fold(line)).Append("\r\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes the calendar properties, then every time zone with its offsets, then every event
        /// with its alarms.
        /// </summary>
        internal override void Render(List<CalendarHeader> headers)
        {
            headers.Add(new CalendarHeader(Constants.PRODID, ProductId));
            headers.Add(new CalendarHeader(Constants.VERSION, Constants.VERSION_2_0));
            if (Method != null)
                headers.Add(new CalendarHeader(Constants.METHOD, Method.Name));

            foreach (VTimeZone timeZone in TimeZones)
            {
                List<BaseTimeZoneOffset> offsets = new List<BaseTimeZoneOffset>();
                offsets.AddRange(timeZone.Standard.ToArray());
                offsets.AddRange(timeZone.Daylight.ToArray());
                timeZone.RenderBlock(headers, offsets);
            }
            foreach (Event e in Events)
                e.RenderBlock(headers, e.Alarms);
        }

        /// <summary>
        /// Replaces the method, product id, time zones and events with what the lines of the
        /// VCALENDAR block hold. A missing METHOD gives a null Method.
        /// </summary>
        internal override void Parse(List<CalendarHeader> headers)
        {
            CalendarHeaderParser cp = new CalendarHeaderParser(headers);
            // PRODID is required, so a calendar without one keeps the default when written again.
            ProductId = cp.GetValue(Constants.PRODID) ?? Constants.DEFAULT_PRODUCT_ID;
            string methodName = cp.GetValue(Constants.METHOD);
            Method = methodName == null ? null : new Method(methodName.Trim());

            TimeZones.Clear();
            // The block name is taken from a time zone itself, so reading matches what is written.
            string timeZoneName = new VTimeZone().EntityName;
            foreach (List<CalendarHeader> block in new NestedHeaderParser().ParseNestedCalendarHeaders(headers, timeZoneName))
            {
                VTimeZone timeZone = new VTimeZone();
                timeZone.Parse(block);
                TimeZones.Add(timeZone);
            }

            Events.Clear();
            foreach (List<CalendarHeader> block in new NestedHeaderParser().ParseNestedCalendarHeaders(headers, Constants.BEGIN_VEVENT))
            {
                Event e = new Event();
                e.Parse(block);
                Events.Add(e);
            }
        }
    }
}
