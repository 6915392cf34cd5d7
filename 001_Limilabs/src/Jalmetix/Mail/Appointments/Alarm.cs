/*
 * Models a calendar alarm component that is rendered to and parsed from calendar header lines. Its
 * trigger is either an absolute time or an offset from the start or end of the event. ExactlyAt,
 * BeforeStart and BeforeEnd switch between these forms and clear the other one. Render writes the
 * action, description and trigger, and Parse reads them back, resetting any field the lines do not
 * contain.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.Appointments
{
    [Serializable]
    public class Alarm : BaseCalendarEntity
    {
        #region constructors

        /// <summary>
        /// A new alarm displays "Reminder" ten minutes before the start: offset -00:10:00, related
        /// to Start.
        /// </summary>
        public Alarm() : base(Constants.BEGIN_VALARM)
        {
            Action = AlarmAction.Display;
            Description = "Reminder";
            BeforeStart(TimeSpan.FromMinutes(10));
        }

        /// <summary>
        /// Copies the trigger fields directly instead of calling the setter methods, so an
        /// absolute-time alarm stays absolute and overrides the defaults set by this().
        /// </summary>
        internal Alarm(Alarm alarm)
            : this()
        {
            AlarmTime = alarm.AlarmTime;
            RelativeTo = alarm.RelativeTo;
            AlarmOffset = alarm.AlarmOffset;
            Action = alarm.Action;
            Description = alarm.Description;
        }

        #endregion

        #region public properties

        public DateTime? AlarmTime { get; private set; }

        public RelativeTo RelativeTo { get; private set; }

        public TimeSpan? AlarmOffset { get; private set; }

        public AlarmAction Action { get; set; }

        public string Description { get; set; }

        #endregion


        #region protected methods

        internal override void Render(List<CalendarHeader> lines)
        {
            lines.Add(new CalendarHeader(Constants.ACTION, Action?.Name));

            lines.Add(new CalendarHeader(Constants.DESCRIPTION, Description));
            lines.Add(RenderTrigger());
        }

        private CalendarHeader RenderTrigger()
        {
            var trigger = new CalendarHeader(Constants.TRIGGER);
            // An absolute time is converted to UTC before formatting; otherwise the offset is
            // written with a RELATED parameter naming Start or End.
            if (AlarmTime.HasValue)
            {
                trigger.Value = ICalendarDate.FormatDate(AlarmTime.Value.ToUniversalTime());
            }
            else
            {
                trigger.Value = TimeSpanConvert.ToString(AlarmOffset);
                trigger.Parameters[Constants.RELATED] = RelativeTo?.Name;
            }

            return trigger;
        }
        
        #region public methods

        public void ExactlyAt(DateTime alarmTime)
        {
            RelativeTo = null;
            AlarmOffset = null;
            AlarmTime = alarmTime;
        }

        public void BeforeStart(TimeSpan timeSpan)
        {
            RelativeTo = RelativeTo.Start;
            // Offsets are stored negated, so BeforeStart(TimeSpan.FromMinutes(15)) keeps -15
            // minutes, and a negative argument puts the alarm after the start.
            AlarmOffset = -timeSpan;
            AlarmTime = null;
        }

        public void BeforeEnd(TimeSpan timeSpan)
        {
            RelativeTo = RelativeTo.End;
            AlarmOffset = -timeSpan;
            AlarmTime = null;
        }

        #endregion
        /// <summary>
        /// Description becomes null when its header is absent; action and trigger are read
        /// separately, and each resets its fields first, so no earlier value survives.
        /// </summary>
        internal override void Parse(List<CalendarHeader> lines)
        {
            var reader = new CalendarHeaderParser(lines);

            Description = reader.GetValue(Constants.DESCRIPTION);
            ParseAlarmAction(lines);
            ReadTrigger(lines);
        }

        /// <summary>
        /// A missing action header leaves Action null, and the alarm is then written back without
        /// one.
        /// </summary>
        private void ParseAlarmAction(List<CalendarHeader> lines)
        {
            Action = null;
            var header = lines.Find(l => l.Key == Constants.ACTION);
            if (header != null)
            {
                Action = new AlarmAction(header.Value);
            }
        }

        private void ReadTrigger(List<CalendarHeader> lines)
        {
            RelativeTo = null;
            AlarmOffset = null;
            AlarmTime = null;
            var header = lines.Find(l => l.Key == Constants.TRIGGER);
            if (header != null)
            {
                var related = header.GetParameter(Constants.RELATED);
                // A trigger without a RELATED parameter counts as relative to the start, and
                // RelativeTo is set even when the trigger turns out to be a date.
                RelativeTo = related == null ? Mail.Appointments.RelativeTo.Start : new RelativeTo(related);

                // A value that TimeSpanConvert recognises becomes the offset; anything else is
                // read as a date and leaves AlarmOffset null.
                if (TimeSpanConvert.IsTimeSpan(header.Value))
                {
                    AlarmOffset = TimeSpanConvert.ToTimeSpan(header.Value);
                }
                else
                {
                    AlarmTime = ICalendarDate.GetDate(header.Value);
                }
            }
        }
        #endregion
    }
}
