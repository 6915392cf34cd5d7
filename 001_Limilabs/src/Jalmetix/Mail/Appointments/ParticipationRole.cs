using System;

namespace Limilabs.Mail.Appointments {
    /// <summary>
    /// Specifies the role of every participant for a schedual event.
    /// </summary>
    [Serializable]
    public class ParticipationRole : BasicConstant
    {

        /// <summary>
        /// Parsed roles are new instances, so compare them by value.
        /// </summary>
        internal ParticipationRole(string value)
            : base(value)
        {
        }

        /// <summary>
        /// Indicates chair role for the participant.
        /// </summary>
        public static ParticipationRole Chair = new ParticipationRole("CHAIR");
        /// <summary>
        /// Indicates participation is required for the participant.   
        /// This is the default value for the ROLE parameter.
        /// </summary>
        public static ParticipationRole Required = new ParticipationRole("REQ-PARTICIPANT");
        /// <summary>
        /// Indicates participation is optional for the participant.
        /// </summary>
        public static ParticipationRole Optional = new ParticipationRole("OPT-PARTICIPANT");
        /// <summary>
        /// Indicates the participant is copied for information purposes only.
        /// </summary>
        public static ParticipationRole NonParticipant = new ParticipationRole("NON-PARTICIPANT");

    }

}
