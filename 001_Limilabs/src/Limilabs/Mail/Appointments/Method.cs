/*
 * Offers six appointment methods, such as publish, request, reply and cancel, as shared instances,
 * each created once when the type initializes.
 */
using System;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// Method of appointment.
    /// </summary>
    [Serializable]
    public class Method : BasicConstant
    {
        /// <summary>
        /// Internal, so callers outside this assembly cannot create new methods and use the fields
        /// below.
        /// </summary>
        internal Method(string value)
            : base(value) { }

        public static Method Publish = new Method("");

        public static Method Request = new Method("");

        public static Method Reply = new Method("");

        public static Method Cancel = new Method("");

        public static Method Counter = new Method("");

        public static Method DeclineCounter = new Method("");
    }
}
