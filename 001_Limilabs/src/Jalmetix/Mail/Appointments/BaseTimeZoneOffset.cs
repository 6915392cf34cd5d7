namespace Limilabs.Mail.Appointments
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// One STANDARD or DAYLIGHT block of a time zone (RFC 5545 section 3.6.5): from the local
    /// Start on, clocks go from OffsetFrom to OffsetTo, repeating by the recurring rule.
    /// </summary>
    [Serializable]
    public abstract class BaseTimeZoneOffset : BaseCalendarEntity
    {
        private Nullable<DateTime> start;

        private Nullable<TimeSpan> offsetFrom;

        private Nullable<TimeSpan> offsetTo;

        private string timeZoneName;

        private RecurringRule recurringRule;

        internal BaseTimeZoneOffset(string name)
            : base(name)
        {}

        /// <summary>
        /// Local time (no zone) from which this offset is in use.
        /// </summary>
        public Nullable<DateTime> Start
        {
            get
            {
                return this.start;
            }
            set
            {
                this.start = value;
            }
        }

        /// <summary>
        /// Offset from UTC in use before the change, e.g. +02:00.
        /// </summary>
        public Nullable<TimeSpan> OffsetFrom
        {
            get
            {
                return this.offsetFrom;
            }
            set
            {
                this.offsetFrom = value;
            }
        }

        /// <summary>
        /// Offset from UTC in use after the change, e.g. +01:00.
        /// </summary>
        public Nullable<TimeSpan> OffsetTo
        {
            get
            {
                return this.offsetTo;
            }
            set
            {
                this.offsetTo = value;
            }
        }

        /// <summary>
        /// Customary name of the offset, e.g. CET.
        /// </summary>
        public string TimeZoneName
        {
            get
            {
                return this.timeZoneName;
            }
            set
            {
                this.timeZoneName = value;
            }
        }

        public RecurringRule RecurringRule
        {
            get
            {
                return this.recurringRule;
            }
            set
            {
                this.recurringRule = value;
            }
        }

        /// <summary>
        /// Copies the data of another offset; the rule is copied, not shared.
        /// </summary>
        internal void Copy(BaseTimeZoneOffset entity)
        {
            this.Start = entity.Start;
            this.OffsetFrom = entity.OffsetFrom;
            this.OffsetTo = entity.OffsetTo;
            this.TimeZoneName = entity.TimeZoneName;
            this.RecurringRule = entity.RecurringRule == null ? null : new RecurringRule(entity.RecurringRule);
        }

        internal override void Render(List<CalendarHeader> calendarHeaders)
        {
            if (this.Start != null)
                calendarHeaders.Add(new CalendarHeader(Constants.DTSTART, ICalendarDate.FormatLocalDate(this.Start.Value)));
            if (this.OffsetFrom != null)
                calendarHeaders.Add(new CalendarHeader(Constants.TZOFFSETFROM, FormatOffset(this.OffsetFrom.Value)));
            if (this.OffsetTo != null)
                calendarHeaders.Add(new CalendarHeader(Constants.TZOFFSETTO, FormatOffset(this.OffsetTo.Value)));
            if (this.RecurringRule != null)
                calendarHeaders.Add(this.RecurringRule.Render());
            if (this.TimeZoneName != null)
                calendarHeaders.Add(new CalendarHeader(Constants.TZNAME, this.TimeZoneName));
        }

        /// <summary>
        /// Replaces every field with what the lines hold; a missing property leaves null.
        /// </summary>
        internal override void Parse(List<CalendarHeader> calendarHeaders)
        {
            CalendarHeaderParser parser = new CalendarHeaderParser(calendarHeaders);

            ICalendarDate date = parser.GetDate(Constants.DTSTART);
            this.Start = date == null ? (Nullable<DateTime>)null : date.GetDate();
            this.OffsetFrom = ParseOffset(parser.GetValue(Constants.TZOFFSETFROM));
            this.OffsetTo = ParseOffset(parser.GetValue(Constants.TZOFFSETTO));
            this.TimeZoneName = parser.GetValue(Constants.TZNAME);

            CalendarHeader rule = calendarHeaders.Find(h => h.Key == Constants.FREQUENCY);
            this.RecurringRule = rule == null ? null : RecurringRule.Parse(rule);
        }

        /// <summary>
        /// UTC offset as +hhmm, or +hhmmss when there are seconds.
        /// </summary>
        private static string FormatOffset(TimeSpan offset)
        {
            string sign = offset < TimeSpan.Zero ? "-" : "+";
            offset = offset.Duration();
            string text = sign + offset.Hours.ToString("00", CultureInfo.InvariantCulture)
                + offset.Minutes.ToString("00", CultureInfo.InvariantCulture);
            if (offset.Seconds != 0)
                text += offset.Seconds.ToString("00", CultureInfo.InvariantCulture);
            return text;
        }

        /// <summary>
        /// Reads +hhmm, -hhmm or +hhmmss; anything else gives null.
        /// </summary>
        private static Nullable<TimeSpan> ParseOffset(string text)
        {
            if (text == null)
                return null;
            text = text.Trim();
            if ((text.Length != 5 && text.Length != 7) || (text[0] != '+' && text[0] != '-'))
                return null;

            int hours, minutes, seconds = 0;
            if (!int.TryParse(text.Substring(1, 2), NumberStyles.None, CultureInfo.InvariantCulture, out hours)
                || !int.TryParse(text.Substring(3, 2), NumberStyles.None, CultureInfo.InvariantCulture, out minutes)
                || (text.Length == 7 && !int.TryParse(text.Substring(5, 2), NumberStyles.None, CultureInfo.InvariantCulture, out seconds)))
                return null;

            TimeSpan offset = new TimeSpan(hours, minutes, seconds);
            return text[0] == '-' ? offset.Negate() : offset;
        }
    }
}
