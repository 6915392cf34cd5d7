/*
 * Offers the individual and room participant types as two shared instances, each built once when
 * the type initializes.
 */
using System;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// Participant type
    /// </summary>
    [Serializable]
    public class ParticipantType : BasicConstant
    {
        /// <summary>
        /// Internal, so code outside this assembly cannot create new types.
        /// </summary>
        internal ParticipantType(string value)
            : base(value) { }


        public static ParticipantType Individual = new ParticipantType("");

        public static ParticipantType Room = new ParticipantType("");
    }
}
