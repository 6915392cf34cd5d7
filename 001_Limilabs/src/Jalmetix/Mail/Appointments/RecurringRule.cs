/*
 * Holds a recurrence rule as typed fields and converts it to and from the value parameters of a
 * CalendarHeader. Parse looks up each part by name and keeps the constructor's defaults for any
 * part that is absent. It splits list-valued parts on ',' and converts each piece with a static
 * Converter that is created on first use. Render walks the fields back out, always writing
 * Frequency and Interval and writing every other part only when it is set or non-empty. Both
 * directions use the same parameter keys, so a key changed in one place must also change in the
 * other for a rule to survive a round trip.
 */
namespace Limilabs.Mail.Appointments
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class RecurringRule
    {
        private Frequency frequency;

        private int interval;

        /// <summary>
        /// Null when the parameter was absent, and Render writes it only when it has a value; the
        /// same applies to the other nullable parts below.
        /// </summary>
        private Nullable<int> count;

        /// <summary>
        /// Kept as given; Render converts it to UTC before formatting.
        /// </summary>
        private Nullable<DateTime> until;

        private Nullable<int> bySecond;

        private Nullable<int> byMinute;

        private Nullable<int> byHour;

        /// <summary>
        /// After the public constructor the six lists are empty and not null. Parse replaces a list
        /// with a new one only when its parameter is present. The setters accept null, which Render
        /// and the copy constructor tolerate only for ByMonthDay and BySetPos.
        /// </summary>
        private List<Weekday> byDay;

        private List<int> byMonths;

        private List<int> byWeekNumber;

        private List<int> byYearDay;

        private List<int> byMonthDay;

        private List<int> bySetPos;

        private Weekday workweekStarts;

        /// <summary>
        /// These converters are created on first use in Parse or Render and reused by every later
        /// call. Each one wraps one of the static Parse or Format helpers at the end of the class.
        /// </summary>
        private static Converter<string, Weekday> weekdayParser;
        private static Converter<string, int> monthDayParser;
        private static Converter<string, int> yearDayParser;
        private static Converter<string, int> weekNumberParser;
        private static Converter<string, int> monthParser;
        private static Converter<string, int> setPosParser;
        private static Converter<Weekday, string> weekdayFormatter;
        private static Converter<int, string> monthFormatter;
        private static Converter<int, string> weekNumberFormatter;
        private static Converter<int, string> yearDayFormatter;
        private static Converter<int, string> setPosFormatter;
        private static Converter<int, string> monthDayFormatter;

        /// <summary>
        /// Copies another rule field by field. Running this() first allocates fresh lists, so
        /// AddRange fills lists owned by the copy, and later edits to either rule's lists do not
        /// show in the other; the Weekday items themselves are shared references. ByDay, ByMonths,
        /// ByWeekNumber and ByYearDay must be non-null on the source. A null ByMonthDay or BySetPos
        /// is skipped and leaves the copy's list empty.
        /// </summary>
        internal RecurringRule(RecurringRule rule)
            : this()
        {
            this.Frequency = rule.Frequency;
            this.Interval = rule.Interval;
            this.Count = rule.Count;
            this.Until = rule.Until;
            this.BySecond = rule.BySecond;
            this.ByMinute = rule.ByMinute;
            this.ByHour = rule.ByHour;
            this.ByDay.AddRange(rule.ByDay);
            this.ByMonths.AddRange(rule.ByMonths);
            this.ByWeekNumber.AddRange(rule.ByWeekNumber);
            this.ByYearDay.AddRange(rule.ByYearDay);
            if (rule.ByMonthDay != null)
                this.ByMonthDay.AddRange(rule.ByMonthDay);
            if (rule.BySetPos != null)
                this.BySetPos.AddRange(rule.BySetPos);
            this.WorkweekStarts = rule.WorkweekStarts;
        }

        /// <summary>
        /// Interval starts at 1, so a rule built in code, or parsed without an interval, keeps that
        /// value. Count, Until, BySecond, ByMinute and ByHour start null, and Frequency and
        /// WorkweekStarts are left unassigned.
        /// </summary>
        public RecurringRule()
        {
            this.Interval = 1;
            this.ByDay = new List<Weekday>();
            this.ByMonths = new List<int>();
            this.ByWeekNumber = new List<int>();
            this.ByYearDay = new List<int>();
            this.ByMonthDay = new List<int>();
            this.BySetPos = new List<int>();
        }

        public Frequency Frequency
        {
            get
            {
                return this.frequency;
            }
            set
            {
                this.frequency = value;
            }
        }

        public int Interval
        {
            get
            {
                return this.interval;
            }
            set
            {
                this.interval = value;
            }
        }

        public Nullable<int> Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.count = value;
            }
        }

        public Nullable<DateTime> Until
        {
            get
            {
                return this.until;
            }
            set
            {
                this.until = value;
            }
        }

        public Nullable<int> BySecond
        {
            get
            {
                return this.bySecond;
            }
            set
            {
                this.bySecond = value;
            }
        }

        public Nullable<int> ByMinute
        {
            get
            {
                return this.byMinute;
            }
            set
            {
                this.byMinute = value;
            }
        }

        public Nullable<int> ByHour
        {
            get
            {
                return this.byHour;
            }
            set
            {
                this.byHour = value;
            }
        }

        public List<Weekday> ByDay
        {
            get
            {
                return this.byDay;
            }
            set
            {
                this.byDay = value;
            }
        }

        public List<int> ByMonths
        {
            get
            {
                return this.byMonths;
            }
            set
            {
                this.byMonths = value;
            }
        }

        public List<int> ByWeekNumber
        {
            get
            {
                return this.byWeekNumber;
            }
            set
            {
                this.byWeekNumber = value;
            }
        }

        public List<int> ByYearDay
        {
            get
            {
                return this.byYearDay;
            }
            set
            {
                this.byYearDay = value;
            }
        }

        public List<int> ByMonthDay
        {
            get
            {
                return this.byMonthDay;
            }
            set
            {
                this.byMonthDay = value;
            }
        }

        public List<int> BySetPos
        {
            get
            {
                return this.bySetPos;
            }
            set
            {
                this.bySetPos = value;
            }
        }

        public Weekday WorkweekStarts
        {
            get
            {
                return this.workweekStarts;
            }
            set
            {
                this.workweekStarts = value;
            }
        }

        /// <summary>
        /// Builds a rule from the value parameters of one header. List and interval text goes
        /// through int.Parse, so a value that is not a whole number raises FormatException and one
        /// beyond the Int32 range raises OverflowException. In either case the partly filled rule
        /// is discarded.
        /// </summary>
        internal static RecurringRule Parse(CalendarHeader calendarHeader)
        {
            RecurringRule recurringRule = new RecurringRule();

            // Unlike the other parts, the frequency text is passed to the Frequency constructor
            // without a presence check.
            recurringRule.Frequency = new Frequency(
                calendarHeader.GetValueParameter(hv.avv(-1292002464)));

            var interval = calendarHeader.GetValueParameter(hv.avv(-1292002449));
            if (interval != null)
                recurringRule.Interval = int.Parse(interval);

            // Count, BySecond, ByMinute and ByHour go through CalendarHeaderParser.ParseInt rather
            // than int.Parse, so that method decides how absent or malformed text is handled.
            recurringRule.Count = CalendarHeaderParser.ParseInt(
                calendarHeader.GetValueParameter(hv.avv(-1292002434)));

            var until = calendarHeader.GetValueParameter(hv.avv(-1292002486));
            if (until != null)
                recurringRule.Until = ICalendarDate.GetDate(until);

            recurringRule.BySecond = CalendarHeaderParser.ParseInt(
                calendarHeader.GetValueParameter(hv.avv(-1292002474)));

            recurringRule.ByMinute = CalendarHeaderParser.ParseInt(
                calendarHeader.GetValueParameter(hv.avv(-1292003167)));

            recurringRule.ByHour = CalendarHeaderParser.ParseInt(
                calendarHeader.GetValueParameter(hv.avv(-1292003152)));

            var byDay = calendarHeader.GetValueParameter(hv.avv(-1292003139));
            // Pieces are passed to the Weekday constructor unchanged, including any spaces around
            // them.
            if (byDay != null)
                recurringRule.ByDay = new List<string>(byDay.Split(',')).ConvertAll(
                    weekdayParser ?? (weekdayParser = new Converter<string, Weekday>(RecurringRule.ParseWeekday)));

            var byMonthDay = calendarHeader.GetValueParameter(hv.avv(-1292003191));
            // Example: "1,15,-1" becomes [1, 15, -1]. An empty value splits into one empty piece,
            // which int.Parse rejects. Spaces around a number are accepted by int.Parse.
            if (byMonthDay != null)
                recurringRule.ByMonthDay = new List<string>(byMonthDay.Split(',')).
                    ConvertAll(monthDayParser ?? (monthDayParser = new Converter<string, int>(
                        RecurringRule.ParseMonthDay)));

            var byYearDay = calendarHeader.GetValueParameter(hv.avv(-1292003170));
            if (byYearDay != null)
                recurringRule.ByYearDay = new List<string>(byYearDay.Split(',')).
                    ConvertAll(yearDayParser ?? (yearDayParser = new Converter<string, int>(
                        RecurringRule.ParseYearDay)));

            var byWeekNumber = calendarHeader.GetValueParameter(hv.avv(-1292003090));
            if (byWeekNumber != null)
                recurringRule.ByWeekNumber = new List<string>(byWeekNumber.Split(',')).
                    ConvertAll(weekNumberParser ?? (weekNumberParser = new Converter<string, int>(
                        RecurringRule.ParseWeekNumber)));

            var byMonth = calendarHeader.GetValueParameter(hv.avv(-1292003079));
            if (byMonth != null)
                recurringRule.ByMonths = new List<string>(byMonth.Split(',')).
                    ConvertAll(monthParser ?? (monthParser = new Converter<string, int>(
                        RecurringRule.ParseMonth)));

            // A present value replaces WorkweekStarts; otherwise the field stays unassigned and
            // Render skips it.
            var startDay = calendarHeader.GetValueParameter(hv.avv(-1292003125));
            if (startDay != null)
                recurringRule.WorkweekStarts = new Weekday(startDay);

            var bySetPos = calendarHeader.GetValueParameter(hv.avv(-1292003114));
            if (bySetPos != null)
                recurringRule.BySetPos = new List<string>(bySetPos.Split(',')).
                    ConvertAll(setPosParser ?? (setPosParser = new Converter<string, int>(
                        RecurringRule.ParseSetPos)));

            return recurringRule;
        }

        /// <summary>
        /// Writes the rule out as a new header. Parameters are added in this order: frequency,
        /// interval, count, until, second, minute, hour, day, month day, month, week number, year
        /// day, set position, then work-week start. Parse looks each one up by name, so it does not
        /// rely on this order.
        /// </summary>
        internal CalendarHeader Render()
        {
            CalendarHeader calendarHeader = new CalendarHeader(hv.avv(-1292002623));

            calendarHeader.RenderValueParameters();

            calendarHeader.ValueParameters.Add(hv.avv(-1292002464), this.Frequency.Name);
            // Interval is written even when it is the default 1, so every rendered rule carries
            // it.
            calendarHeader.ValueParameters.Add(hv.avv(-1292002449), this.Interval.ToString());
            if (this.Count != null)
                calendarHeader.ValueParameters.Add(hv.avv(-1292002434), this.Count.ToString());
            if (this.Until != null)
                calendarHeader.ValueParameters.Add(hv.avv(-1292002486), ICalendarDate.FormatDate(this.Until.Value.ToUniversalTime()));
            if (this.BySecond != null)
                calendarHeader.ValueParameters.Add(hv.avv(-1292002474), this.BySecond.ToString());
            if (this.ByMinute != null)
                calendarHeader.ValueParameters.Add(hv.avv(-1292003167), this.ByMinute.ToString());
            if (this.ByHour != null)
                calendarHeader.ValueParameters.Add(hv.avv(-1292003152), this.ByHour.ToString());
            // ByDay, ByMonths, ByWeekNumber and ByYearDay are read here without a null check, so
            // they must be non-null; ByMonthDay and BySetPos are checked. Each list is written
            // only when non-empty. For example, month days [1, 15] become the texts "1" and "15"
            // joined by the separator string.
            if (this.ByDay.Count > 0)
                calendarHeader.ValueParameters.Add(hv.avv(-1292003139),
                    string.Join(hv.avv(-1292007304), this.ByDay.ConvertAll<string>(
                        weekdayFormatter ?? (weekdayFormatter = new Converter<Weekday, string>(
                            RecurringRule.FormatWeekday))).ToArray()));
            if (this.ByMonthDay != null && this.ByMonthDay.Count > 0)
                calendarHeader.ValueParameters.Add(hv.avv(-1292003191),
                    string.Join(hv.avv(-1292007304), this.ByMonthDay.ConvertAll<string>(
                        monthDayFormatter ?? (monthDayFormatter = new Converter<int, string>(
                            RecurringRule.FormatMonthDay))).ToArray()));
            if (this.ByMonths.Count > 0)
                calendarHeader.ValueParameters.Add(hv.avv(-1292003079),
                    string.Join(hv.avv(-1292007304), this.ByMonths.ConvertAll<string>(
                        monthFormatter ?? (monthFormatter = new Converter<int, string>(
                            RecurringRule.FormatMonth))).ToArray()));
            if (this.ByWeekNumber.Count > 0)
                calendarHeader.ValueParameters.Add(hv.avv(-1292003090),
                    string.Join(hv.avv(-1292007304), this.ByWeekNumber.ConvertAll<string>(
                        weekNumberFormatter ?? (weekNumberFormatter = new Converter<int, string>(
                            RecurringRule.FormatWeekNumber))).ToArray()));
            if (this.ByYearDay.Count > 0)
                calendarHeader.ValueParameters.Add(hv.avv(-1292003170),
                    string.Join(hv.avv(-1292007304), this.ByYearDay.ConvertAll<string>(
                        yearDayFormatter ?? (yearDayFormatter = new Converter<int, string>(
                            RecurringRule.FormatYearDay))).ToArray()));
            if (this.BySetPos != null && this.BySetPos.Count > 0)
                calendarHeader.ValueParameters.Add(hv.avv(-1292003114),
                    string.Join(hv.avv(-1292007304), this.BySetPos.ConvertAll<string>(
                        setPosFormatter ?? (setPosFormatter = new Converter<int, string>(
                            RecurringRule.FormatSetPos))).ToArray()));
            // Written only once WorkweekStarts has been assigned, whether by Parse, by the copy
            // constructor or by a caller.
            if (this.WorkweekStarts != null)
                calendarHeader.ValueParameters.Add(hv.avv(-1292003125), this.WorkweekStarts.Name);

            return calendarHeader;
        }

        /// <summary>
        /// Each number helper below is plain int.Parse using the current culture. No range check is
        /// made, so a value such as 0 or 400 passes through unchanged.
        /// </summary>
        private static Weekday ParseWeekday(string a)
        {
            return new Weekday(a);
        }

        private static int ParseMonthDay(string a)
        {
            return int.Parse(a);
        }

        private static int ParseYearDay(string a)
        {
            return int.Parse(a);
        }

        private static int ParseWeekNumber(string a)
        {
            return int.Parse(a);
        }

        private static int ParseMonth(string a)
        {
            return int.Parse(a);
        }

        private static int ParseSetPos(string a)
        {
            return int.Parse(a);
        }

        /// <summary>
        /// Weekdays are formatted with Weekday.Render; numbers use int.ToString with the current
        /// culture.
        /// </summary>
        private static string FormatWeekday(Weekday a)
        {
            return a.Render();
        }

        private static string FormatMonth(int a)
        {
            return a.ToString();
        }

        private static string FormatWeekNumber(int a)
        {
            return a.ToString();
        }

        private static string FormatYearDay(int a)
        {
            return a.ToString();
        }

        private static string FormatSetPos(int a)
        {
            return a.ToString();
        }

        private static string FormatMonthDay(int a)
        {
            return a.ToString();
        }
    }
}
