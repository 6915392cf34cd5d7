/*
 * Models a calendar event that round-trips between typed properties and a list of CalendarHeader
 * entries. Parse fills the properties from headers: most of them come from the event's own
 * headers, and alarms come from nested blocks keyed by Constants.BEGIN_VALARM. Render appends
 * headers back in a fixed order. The constructor creates the alarm, participant and rule lists and
 * sets defaults. The copy constructor copies those lists entry by entry, so Cancel and Update can
 * derive a new event with a higher sequence while the original stays as it was; Accept and Decline
 * change the status of a participant found by email.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Limilabs.Mail.Appointments
{
    [Serializable]
    public class Event : BaseCalendarEntity
    {
        /// <summary>
        /// Set by AllDay() and carried over by the copy constructor. Nothing resets it.
        /// </summary>
        bool aDayEvent = false;
        string uid;
        EventClass eventClass;
        EventStatus status;
        DateTime? stamp;
        DateTime? start;
        DateTime? end;
        /// <summary>
        /// Null until Parse, InTimeZone or the copy constructor sets it.
        /// </summary>
        string startTimeZoneId = null;
        string endTimeZoneId = null;
        int? priority;
        int? sequence;
        string summary;
        string description;
        string location;
        Person organizer;
        List<Alarm> alarms;
        List<Participant> participants;
        List<RecurringRule> rules;

        /// <summary>
        /// Creates the three lists first, because the copy constructor and every Add method append
        /// to them. It then assigns a fresh random UID, the Public class, the Confirmed status and
        /// the current time in UTC as the stamp.
        /// </summary>
        public Event()
            : base(Constants.BEGIN_VEVENT)
        {
            SetAlarms(new List<Alarm>());
            SetParticipants(new List<Participant>());
            SetRecurringRules(new List<RecurringRule>());

            // Set some default values
            UID = Guid.NewGuid().ToString();
            Class = EventClass.Public;
            Stamp = DateTime.Now.ToUniversalTime();
            Status = EventStatus.Confirmed;
        }

        /// <summary>
        /// Runs the default constructor first, so the new UID and stamp it made are overwritten
        /// here and the lists start empty. Organizer, participants, alarms and rules are copied
        /// through their copy constructors rather than shared, so clearing the copy's lists or
        /// changing its participants' status leaves the source event's lists and participant
        /// objects untouched. Class and Status keep references to the same constant objects.
        /// </summary>
        internal Event(Event e)
            : this()
        {
            UID = e.UID;
            Sequence = e.Sequence;
            Class = e.Class;
            Status = e.Status;
            Priority = e.Priority;
            Start = e.Start;
            End = e.End;
            startTimeZoneId = e.startTimeZoneId;
            endTimeZoneId = e.endTimeZoneId;
            aDayEvent = e.aDayEvent;
            Stamp = e.Stamp;
            Summary = e.Summary;
            Description = e.Description;
            Location = e.Location;
            if (e.Organizer != null)
                Organizer = new Person(e.Organizer);
            e.Participants.ForEach(delegate(Participant participant)
            {
                CopyParticipant(participant);
            });
            e.Alarms.ForEach(delegate(Alarm alarm)
            {
                CopyAlarm(alarm);
            });
            e.RecurringRules.ForEach(delegate(RecurringRule rule)
            {
                CopyRecurringRule(rule);
            });
        }


        // Access Methods

        public string UID
        {
            get { return uid; }
            set { uid = value; }
        }

        public EventClass Class
        {
            get { return eventClass; }
            set { eventClass = value; }
        }

        public EventStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        public DateTime? Stamp
        {
            get { return stamp; }
            set { stamp = value; }
        }

        public DateTime? Start
        {
            get { return start; }
            set { start = value; }
        }

        public DateTime? End
        {
            get { return end; }
            set { end = value; }
        }

        public string StartTimeZoneId
        {
            get { return startTimeZoneId; }
            set { startTimeZoneId = value; }
        }

        public string EndTimeZoneId
        {
            get { return endTimeZoneId; }
            set { endTimeZoneId = value; }
        }

        public int? Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        public int? Sequence
        {
            get { return sequence; }
            set { sequence = value; }
        }

        public string Summary
        {
            get { return summary; }
            set { summary = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Location
        {
            get { return location; }
            set { location = value; }
        }

        public Person Organizer
        {
            get { return organizer; }
            set { organizer = value; }
        }

        /// <summary>
        /// Returns the live list, so callers that add or remove entries change the event directly.
        /// The list object itself is only assigned in the constructor.
        /// </summary>
        public List<Alarm> Alarms
        {
            get { return alarms; }
        }

        void SetAlarms(List<Alarm> a)
        {
            alarms = a;
        }

        public List<Participant> Participants
        {
            get { return participants; }
        }

        void SetParticipants(List<Participant> p)
        {
            participants = p;
        }

        public List<RecurringRule> RecurringRules
        {
            get { return rules; }
        }

        void SetRecurringRules(List<RecurringRule> r)
        {
            rules = r;
        }

        /// <summary>
        /// Shortcut for the first alarm; with no alarms it returns null instead of throwing.
        /// </summary>
        public Alarm Alarm
        {
            get
            {
                if (Alarms.Count == 0)
                    return null;
                else
                    return Alarms[0];
            }
        }

        /// <summary>
        /// Hands the same raw lines to every alarm already in the list; with an empty list nothing
        /// is parsed.
        /// </summary>
        void SetAlarm(List<string> triggers)
        {
            Alarms.ForEach(delegate(Alarm alarm)
            {
                alarm.ParseBasic(triggers);
            });
        }


        // Add alarms
        public Alarm AddAlarm()
        {
            // Returns the appended alarm so the caller, such as ParseAlarms, can fill it in place.
            Alarm alarm = new Alarm();
            AddAlarm(alarm);
            return alarm;
        }

        public void AddAlarm(Alarm alarm)
        {
            Alarms.Add(alarm);
        }

        // Add recurring rules
        public RecurringRule AddRecurringRule()
        {
            RecurringRule rule = new RecurringRule();
            RecurringRules.Add(rule);
            return rule;
        }

        public void AddRecurringRule(RecurringRule rule)
        {
            RecurringRules.Add(rule);
        }

        // Parsing/rendering methods

        internal override void ParseBasic(List<string> lines)
        {
            // Base parsing runs first, then the same lines are passed on to each alarm.
            base.ParseBasic(lines);
            SetAlarm(lines);
        }

        internal override void Render(List<CalendarHeader> headers)
        {
            // Headers are appended in this order: UID, class, status, stamp, start and end, rules,
            // organizer, priority, sequence, summary, description, location, then one attendee per
            // participant. Class and Status are null after Parse finds no matching header, which
            // is why they are checked.
            headers.Add(new CalendarHeader(Constants.UID, UID));
            if (Class != null)
                headers.Add(new CalendarHeader(Constants.CLASS, Class.Name));
            if (Status != null)
                headers.Add(new CalendarHeader(Constants.STATUS, Status.Name));
            // The stamp is converted to UTC before formatting, so a local-time stamp is written as
            // its UTC equivalent.
            if (Stamp != null)
                headers.Add(new CalendarHeader(Constants.DATESTAMP,
                    ICalendarDate.FormatDate(Stamp.Value.ToUniversalTime())));
            RenderStartEnd(headers);

            if (RecurringRules.Count > 0)
                headers.AddRange(GetRecurringRuleHeaders());
            if (Organizer != null)
                headers.Add(RenderOrganizer());

            // Priority, sequence, summary, description and location are added even when unset.
            // RenderInt turns a null number into a null string, so these headers then carry a null
            // value.
            headers.Add(new CalendarHeader(Constants.PRIORITY, RenderInt(Priority)));
            headers.Add(new CalendarHeader(Constants.SEQUENCE, RenderInt(Sequence)));
            headers.Add(new CalendarHeader(Constants.SUMMARY, Summary));
            headers.Add(new CalendarHeader(Constants.DESCRIPTION, Description));
            headers.Add(new CalendarHeader(Constants.LOCATION, Location));

            Participants.ForEach(delegate(Participant participant)
            {
                headers.Add(RenderParticipant(participant));
            });
        }

        /// <summary>
        /// Creates a list of headers, one for each recurring rule.
        /// </summary>
        List<CalendarHeader> GetRecurringRuleHeaders()
        {
            // Converts each rule, in list order, through RecurringRule.Render. Render only calls
            // this when at least one rule exists.
            return RecurringRules.ConvertAll<CalendarHeader>(ConvertRuleToCalendarHeader);
        }

        /// <summary>
        /// Add the start and end headers to the calendar header.
        /// Invoked by the Render(List<CalendarHeader>) method.
        /// </summary>
        void RenderStartEnd(List<CalendarHeader> headers)
        {
            // Start and end both use the single all-day flag, so they cannot differ in that
            // respect. Each passes its own time zone id.
            if (start != null)
                headers.Add(new ICalendarDate(start.Value, startTimeZoneId, aDayEvent)
                    .GetCalendarHeader(Constants.DTSTART));

            if (end != null)
                headers.Add(new ICalendarDate(end.Value, endTimeZoneId, aDayEvent)
                    .GetCalendarHeader(Constants.DTEND));
        }

        /// <summary>
        /// This is a one-way method to convert a participant into a calendar header.
        /// </summary>
        static CalendarHeader RenderParticipant(Participant participant)
        {
            // Participant.Render fills the CN, ROLE, PARTSTAT and RSVP parameters and the MAILTO
            // value on this fresh ATTENDEE header.
            CalendarHeader ch = new CalendarHeader(Constants.ATTENDEE);
            participant.Render(ch);
            return ch;
        }

        CalendarHeader RenderOrganizer()
        {
            // Only reached when Organizer is non-null, because Render checks that first.
            CalendarHeader ch = new CalendarHeader(Constants.ORGANIZER);
            Organizer.Render(ch);
            return ch;
        }

        static string RenderInt(int? value)
        {
            // Example: null gives null, and 3 gives "3".
            if (value == null)
                return null;
            else
                return value.Value.ToString();
        }

        public void SetOrganizer(Person person)
        {
            Organizer = person;
        }

        public void AddParticipant(Participant participant)
        {
            Participants.Add(participant);
        }

        // Event actions

        /// <summary>
        /// Specifies that a scheduled event is to be treated as a whole-day
        /// event instead of occuring at a specific time.
        /// </summary>
        public void AllDay()
        {
            // The flag applies to both DTSTART and DTEND.
            aDayEvent = true;
        }

        public void InTimeZone(VTimeZone timezone)
        {
            // Start and end receive the same id. A null timezone argument throws
            // NullReferenceException on the property read.
            startTimeZoneId = timezone.TimeZoneId;
            endTimeZoneId = timezone.TimeZoneId;
        }

        /// <summary>
        /// Use this method to create from an existing event a message to cancel that event.
        /// This copies the event's UID, organizer, participants, location, and start/end times.
        /// This automatically sets the status of the new event to canceled and removes all alarms, and participants.
        /// </summary>
        public Event Cancel()
        {
            // The copy keeps the UID, dates, organizer, rules and the other properties. Its status
            // becomes Canceled, its sequence is raised, and its alarms and participants are
            // emptied; the source event's own lists are not touched.
            Event e = new Event(this);
            e.Status = EventStatus.Canceled;
            e.IterateSequence();
            e.Alarms.Clear();
            e.Participants.Clear();
            return e;
        }

        /// <summary>
        /// Use this method to create a copy of an event that contains any updates made the
        /// original event. This will increment the sequence. This will preserve participant
        /// accpets and decline status, alarms, and other properties.
        /// It is suggested you create a new event for any properties that may have drastically
        /// change, such as summary and/or description.
        /// </summary>
        public Event Update()
        {
            // Everything is copied, and only the sequence changes. Example: a sequence of 2
            // becomes 3 on the returned event.
            Event e = new Event(this);
            e.IterateSequence();
            return e;
        }

        void IterateSequence()
        {
            // A null sequence becomes 1 rather than staying null; otherwise it rises by one, so 4
            // becomes 5.
            if (Sequence == null)
                Sequence = 1;
            else
                Sequence = Sequence + 1;
        }

        /// <summary>
        /// Accepts an email address by a participant of this event.
        /// </summary>
        public void Accept(string email)
        {
            // If no participant has this exact email, nothing changes and no error is raised;
            // Decline behaves the same way.
            Participant p = FindParticipant(email);
            if (p != null)
                p.Status = ParticipationStatus.Accepted;
        }

        /// <summary>
        /// Decline an event for a participant.
        /// </summary>
        public void Decline(string email)
        {
            Participant p = FindParticipant(email);
            if (p != null)
                p.Status = ParticipationStatus.Declined;
        }

        Participant FindParticipant(string email)
        {
            // Returns the first participant whose Email equals the argument under ordinal,
            // case-sensitive string equality, so a differently cased address does not match. It
            // returns null if none matches.
            return Participants.Find(delegate(Participant p)
            {
                return p.Email == email;
            });
        }

        void CopyParticipant(Participant participant)
        {
            // Copies rather than shares the participant, so the new event's participants can
            // change independently; CopyAlarm and CopyRecurringRule do the same for their items.
            AddParticipant(new Participant(participant));
        }

        void CopyAlarm(Alarm alarm)
        {
            this.AddAlarm(new Alarm(alarm));
        }

        void CopyRecurringRule(RecurringRule rule)
        {
            this.AddRecurringRule(new RecurringRule(rule));
        }

        #region Parsing methods

        // Calendar header converter
        static CalendarHeader ConvertRuleToCalendarHeader(RecurringRule rule)
        {
            // Used as the converter in GetRecurringRuleHeaders and yields one header per rule.
            return rule.Render();
        }

        /// <summary>
        /// These predicates serve List.Find and FindAll in the Parse helpers. Each compares the
        /// header key with ==, so matching is exact and case-sensitive.
        /// </summary>
        static bool FindStatus(CalendarHeader header)
        {
            return header.Key == Constants.STATUS;
        }

        static bool FindClass(CalendarHeader header)
        {
            return header.Key == Constants.CLASS;
        }
        /// <summary>
        /// Overloads the instance FindParticipant(string). This static version is the ATTENDEE-key
        /// predicate used by ParseParticipants.
        /// </summary>
        static bool FindParticipant(CalendarHeader header) { 
            return header.Key == Constants.ATTENDEE; 
        }

        static bool FindOrganizer(CalendarHeader header) { 
            return header.Key == Constants.ORGANIZER;
        }

        /// <summary>
        /// Determines whether a calendar header holds a recurring rule.
        /// </summary>
        static bool FindRule(CalendarHeader header)
        {
            return header.Key == Constants.FREQUENCY;
        }

        #endregion

        internal override void Parse(List<CalendarHeader> headers)
        {
            // Every property except alarms is read from cp.Own(). Alarms are read from the full
            // header list through the nested-block parser.
            CalendarHeaderParser cp = new CalendarHeaderParser(headers);
            List<CalendarHeader> own = cp.Own();

            // The UID is assigned unconditionally, so the random UID from the constructor is
            // always replaced by GetValue's result.
            UID = cp.GetValue(Constants.UID);

            ParseClass(own);
            ParseStatus(own);

            ICalendarDate dateTime = cp.GetDate(Constants.DTSTART);
            // Start and End are only assigned when a date header is present, so a missing DTSTART
            // or DTEND leaves the previous value in place.
            if (dateTime != null)
            {
                Start = dateTime.GetDate();
                StartTimeZoneId = dateTime.GetTimezone();
            }
            dateTime = cp.GetDate(Constants.DTEND);
            if (dateTime != null)
            {
                End = dateTime.GetDate();
                EndTimeZoneId = dateTime.GetTimezone();
            }

            // Stamp, priority, sequence and the three text properties are assigned unconditionally
            // from the parser results.
            Stamp = ICalendarDate.GetDate(cp.GetValue(Constants.DATESTAMP));
            Priority = cp.GetInt(Constants.PRIORITY);
            Sequence = cp.GetInt(Constants.SEQUENCE);
            Summary = cp.GetValue(Constants.SUMMARY);
            Description = cp.GetValue(Constants.DESCRIPTION);
            Location = cp.GetValue(Constants.LOCATION);

            // Each helper clears or resets its target before filling it, so parsing the same event
            // twice does not duplicate organizer, participants, alarms or rules.
            ParseOrganizer(own);
            ParseParticipants(own);
            ParseAlarms(headers);
            ParseRecurringRules(own);
        }

        void ParseClass(List<CalendarHeader> headers)
        {
            // Reset to null first, so a missing CLASS header leaves null instead of the
            // constructor's Public default. Only the first matching header is used.
            Class = null;
            CalendarHeader ch = headers.Find(FindClass);
            if (ch != null)
                Class = new EventClass(ch.Value);
        }

        void ParseStatus(List<CalendarHeader> headers)
        {
            // Same pattern as ParseClass: the result is null when the header is absent; otherwise
            // the first STATUS header replaces the Confirmed default.
            Status = null;
            CalendarHeader ch = null;
            ch = headers.Find(FindStatus);
            if (ch != null)
                Status = new EventStatus(ch.Value);
        }

        void ParseParticipants(List<CalendarHeader> headers)
        {
            Participants.Clear();
            // Every ATTENDEE header becomes one participant, in header order, and duplicates are
            // kept.
            List<CalendarHeader> list = headers.FindAll(FindParticipant);
            foreach (CalendarHeader ch in list)
            {
                Participant participant = new Participant();
                participant.Parse(ch);
                AddParticipant(participant);
            }
        }

        void ParseOrganizer(List<CalendarHeader> headers)
        {
            // Only the first ORGANIZER header is used; without one, Organizer stays null.
            Organizer = null;
            CalendarHeader ch = null;
            ch = headers.Find(FindOrganizer);
            if (ch != null) {
                Organizer = new Person();
                Organizer.Parse(ch);
            }
        }

        void ParseAlarms(List<CalendarHeader> headers)
        {
            Alarms.Clear();
            // Each nested block found under Constants.BEGIN_VALARM yields one header list, which
            // fills a new alarm appended through AddAlarm.
            List<List<CalendarHeader>> alarms = new NestedHeaderParser().ParseNestedCalendarHeaders(headers, Constants.BEGIN_VALARM);
            foreach (List<CalendarHeader> chs in alarms)
            {
                Alarm alarm = AddAlarm();
                alarm.Parse(chs);
            }
        }

        void ParseRecurringRules(List<CalendarHeader> headers)
        {
            RecurringRules.Clear();
            // Every header whose key is FREQUENCY becomes one rule through RecurringRule.Parse, in
            // header order.
            List<CalendarHeader> list = headers.FindAll(FindRule);
            foreach (CalendarHeader ch in list)
            {
                AddRecurringRule(RecurringRule.Parse(ch));
            }
        }
    }
}
