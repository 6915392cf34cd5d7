/*
 * Holds a time-zone entity made of an identifier and lists of standard and daylight offsets. Parse
 * reads the identifier, then rebuilds both lists from nested header groups, with each group
 * becoming one StandardOffset or DaylightOffset. ParseBasic hands the same extra lines to the base
 * and then to every offset. Render emits only the identifier header. Both lists have getters only,
 * but they are mutable lists created once by the constructor through the private setters.
 */
namespace Limilabs.Mail.Appointments
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class VTimeZone : BaseCalendarEntity
    {
        private string timeZoneId;

        private List<StandardOffset> standard;

        private List<DaylightOffset> daylight;

        /// <summary>
        /// Each new zone gets a fresh GUID string as its id, so unsaved zones have distinct ids
        /// until Parse or the copy constructor overwrites them.
        /// </summary>
        public VTimeZone()
            : base(hv.avv(-1292002319))
        {
            this.TimeZoneId = Guid.NewGuid().ToString();
            this.SetStandard(new List<StandardOffset>());
            this.SetDaylight(new List<DaylightOffset>());
        }

        /// <summary>
        /// Copies the id and rebuilds both lists through AddStandard and AddDaylight. These wrap
        /// each offset in a new object using the offset copy constructors, so the copy shares no
        /// offset instances with the source.
        /// </summary>
        internal VTimeZone(VTimeZone entity)
            : this()
        {
            this.TimeZoneId = entity.TimeZoneId;
            entity.Standard.ForEach(this.AddStandard);
            entity.Daylight.ForEach(this.AddDaylight);
        }

        public string TimeZoneId
        {
            get
            {
                return this.timeZoneId;
            }
            set
            {
                this.timeZoneId = value;
            }
        }

        public List<StandardOffset> Standard
        {
            get
            {
                return this.standard;
            }
        }

        private void SetStandard(List<StandardOffset> value)
        {
            this.standard = value;
        }

        public List<DaylightOffset> Daylight
        {
            get
            {
                return this.daylight;
            }
        }

        private void SetDaylight(List<DaylightOffset> value)
        {
            this.daylight = value;
        }

        /// <summary>
        /// The base runs first, then every standard offset, then every daylight offset, each
        /// receiving the same list.
        /// </summary>
        internal override void ParseBasic(List<string> additional)
        {
            base.ParseBasic(additional);
            this.Standard.ForEach(i => i.ParseBasic(additional));
            this.Daylight.ForEach(i => i.ParseBasic(additional));
        }

        internal override void Render(List<CalendarHeader> calendarHeaders)
        {
            // Only the id header is added; this method does not write the offsets.
            calendarHeaders.Add(new CalendarHeader(hv.avv(-1292002737), this.TimeZoneId));
        }

        internal override void Parse(List<CalendarHeader> calendarHeaders)
        {
            CalendarHeaderParser headersManager = new CalendarHeaderParser(calendarHeaders);

            // Replaces the constructor's GUID with whatever GetValue returns.
            this.TimeZoneId = headersManager.GetValue(hv.avv(-1292002737));

            this.ParseStandard(calendarHeaders);
            this.ParseDaylight(calendarHeaders);
        }

        /// <summary>
        /// Clearing first makes a repeated Parse replace the offsets rather than append to them.
        /// Groups are found under the same key that StandardOffset passes to its base constructor.
        /// Each group is parsed into its own new offset, in the order returned.
        /// </summary>
        private void ParseStandard(List<CalendarHeader> calendarHeaders)
        {
            this.Standard.Clear();

            var entities = new NestedHeaderParser().ParseNestedCalendarHeaders(calendarHeaders, hv.avv(-1292002596));
            foreach (var entity in entities)
            {
                var oStandard = new StandardOffset();
                oStandard.Parse(entity);
                this.Standard.Add(oStandard);
            }
        }

        /// <summary>
        /// Follows the same clear-then-fill steps as ParseStandard, but uses the daylight group key
        /// and DaylightOffset.
        /// </summary>
        private void ParseDaylight(List<CalendarHeader> calendarHeaders)
        {
            this.Daylight.Clear();

            var entities = new NestedHeaderParser().ParseNestedCalendarHeaders(calendarHeaders, hv.avv(-1292002611));
            foreach (var entity in entities)
            {
                var oDaylight = new DaylightOffset();
                oDaylight.Parse(entity);
                this.Daylight.Add(oDaylight);
            }
        }

        private void AddStandard(StandardOffset entity)
        {
            this.Standard.Add(new StandardOffset(entity));
        }

        private void AddDaylight(DaylightOffset entity)
        {
            this.Daylight.Add(new DaylightOffset(entity));
        }
    }
}
