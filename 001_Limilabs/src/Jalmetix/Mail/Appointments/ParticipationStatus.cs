using System;

namespace Limilabs.Mail.Appointments {
    /// <summary>
    /// Specifies whether participant accepted, declined, or needs action.
    /// </summary>
    [Serializable]
    public class ParticipationStatus : BasicConstant
    {

        /// <summary>
        /// Parsed values come in as new instances, not the shared fields.
        /// </summary>
        internal ParticipationStatus(string value)
            : base(value)
        {
        }

        /// <summary>
        /// Event needs an action.  This is the default value of participant role.
        /// </summary>
        public static ParticipationStatus NeedsAction = new ParticipationStatus("NEEDS-ACTION");
        /// <summary>
        /// Event was accepted by the participant.
        /// </summary>
        public static ParticipationStatus Accepted = new ParticipationStatus("ACCEPTED");
        /// <summary>
        /// Event was declined by the participant.
        /// </summary>
        public static ParticipationStatus Declined = new ParticipationStatus("DECLINED");
        /// <summary>
        /// These statuses render and parse like the ones above but have no helper method on Event.
        /// </summary>
        public static ParticipationStatus Tentative = new ParticipationStatus("TENTATIVE");
        public static ParticipationStatus Delegated = new ParticipationStatus("DELEGATED");
        public static ParticipationStatus Completed = new ParticipationStatus("COMPLETED");
        public static ParticipationStatus InProcess = new ParticipationStatus("IN-PROCESS");

    }

}
