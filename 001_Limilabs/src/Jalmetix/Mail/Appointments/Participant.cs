using System;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// A person who is attending a schedual event. This is similar to an attendee.
    /// </summary>
    [Serializable]
    public class Participant : Person
    {
        ParticipationRole role;
        bool responseRequired;
        ParticipationStatus status;

        /// <summary>
        /// Constructs a new participant with a common name and email address.
        /// Automatically sets a role of "Required", a status of "NeedsAction,"
        /// and responseRequired to true.
        /// </summary>
        public Participant(string cn, string email)
            : this(cn, email, ParticipationRole.Required, true)
        {
        }

        /// <summary>
        /// Constructs a new participant with a common name and email address,
        /// participation role and whether a response is required.  
        /// Status is automatically set to "NeedsAct."
        /// </summary>
        public Participant(string cn, string email, ParticipationRole role, bool responseRequired) : base(cn,email)
        {
            // This first assignment is overwritten by the last line of the constructor.
            ResponseRequired = true;
            Role = role;
            Status = ParticipationStatus.NeedsAction;
            ResponseRequired = responseRequired;
        }

        // Copy constructor
        internal Participant(Participant p)
            : base((Person) p)
        {
            ResponseRequired = p.ResponseRequired;
            Role = p.Role;
            Status = p.Status;
        }

        /// <summary>
        /// Leaves Role and Status null until Parse fills them. Rendering before Parse would throw
        /// when it reads Name.
        /// </summary>
        internal Participant() : base()
        {
            // no var to init
        }

        // Access methods
        public ParticipationRole Role
        {
            get { return role; }
            set { role = value; }
        }

        public bool ResponseRequired
        {
            get { return responseRequired; }
            set { responseRequired = value; }
        }

        public ParticipationStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// RSVP is rendered as uppercase TRUE or FALSE. Role and Status must not be null here.
        /// </summary>
        public override void Render(CalendarHeader header)
        {
            base.Render(header);
            header.Parameters[Constants.ROLE] = Role.Name;
            header.Parameters[Constants.PARTSTAT] = Status.Name;
            header.Parameters[Constants.RSVP] = ResponseRequired.ToString().ToUpper();
        }

        /// <summary>
        /// A missing ROLE means Required, a missing PARTSTAT means NeedsAction, and a missing RSVP means false. An RSVP value
        /// other than true or false in any case makes bool.Parse throw.
        /// </summary>
        public override void Parse(CalendarHeader header)
        {
            Role = null;
            Status = null;
            ResponseRequired = false;
            string roleName = header.GetParameter(Constants.ROLE);
            Role = roleName == null ? ParticipationRole.Required : new ParticipationRole(roleName);
            string statusName = header.GetParameter(Constants.PARTSTAT);
            Status = statusName == null ? ParticipationStatus.NeedsAction : new ParticipationStatus(statusName);
            string rsvpValue = header.GetParameter(Constants.RSVP);
            ResponseRequired = rsvpValue == null ? false : bool.Parse(rsvpValue);
            // The base call comes last. It sets only the name and email.
            base.Parse(header);
        }
    }
}
