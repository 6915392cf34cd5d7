using System;

namespace Limilabs.Mail.Appointments {
    /// <summary>
    /// Scheduling method for the whole calendar. Its value is written as given, like the other
    /// constants.
    /// </summary>
    [Serializable]
    public class Method : BasicConstant
    {

        /// <summary>
        /// Callers outside the library are limited to the three fields below.
        /// </summary>
        internal Method(string value)
            : base(value)
        {
        }

        /// <summary>
        /// Used to invite one or more recipients to a calendaring and scheduling entity.
        /// </summary>
        public static Method Request = new Method("REQUEST");
        /// <summary>
        /// Used by recipients of a calendaring and scheduling entity to reply to the request.
        /// </summary>
        public static Method Reply = new Method("REPLY");
        /// <summary>
        /// Used by the organizer of a calendaring and scheduling entity to cancel one
        /// or more recipients.
        /// </summary>
        public static Method Cancel = new Method("CANCEL");

    }

}
