/*
 * Offers four participation roles, chair, required, optional and non-participant, as shared
 * instances, each built once when the type initializes.
 */
using System;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// Role of participant
    /// </summary>
    [Serializable]
    public class ParticipationRole : BasicConstant
    {
        /// <summary>
        /// Internal, so code outside this assembly cannot create new roles beyond these four.
        /// </summary>
        internal ParticipationRole(string value)
            : base(value) { }

        public static ParticipationRole Chair = new ParticipationRole("");

        public static ParticipationRole Required = new ParticipationRole("");

        public static ParticipationRole Optional = new ParticipationRole("");

        public static ParticipationRole NonParticipant = new ParticipationRole("");

    }
}
