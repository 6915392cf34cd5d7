using System;

namespace Limilabs.Mail
{
    /// <summary>
    /// Argument checks of the public calls.
    /// </summary>
    internal static class PublicHelper
    {
        /// <summary>
        /// Throws ArgumentNullException naming the argument when the value is null.
        /// </summary>
        public static void CheckNotNull(object value, string name)
        {
            Limilabs.Mail.Check.Argument(value, name);
        }

        /// <summary>
        /// Throws ArgumentException with the message when the condition does not hold.
        /// </summary>
        public static void Check(bool condition, string message)
        {
            if (!condition)
                throw new ArgumentException(message);
        }
    }
}
