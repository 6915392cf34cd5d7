/*
 * Argument guards: Require and Argument throw ArgumentNullException on null, and
 * ArgumentNullException's single string argument is the parameter name, so Require's message lands
 * there too.
 */
using System;

namespace Limilabs.Mail
{
    internal static class Check
    {
        /// <summary>
        /// Throws ArgumentNullException with the message when the value is null.
        /// </summary>
        public static void Require(object value, string message)
        {
            if (value == null)
                throw new ArgumentNullException(message);
        }

        public static void Argument(object value, string name)
        {
            if (value == null)
                throw new ArgumentNullException(name);
        }

        public static void ArgumentNotEmpty(string value, string name)
        {
            Argument(value, name);
            // Argument runs first, so null throws ArgumentNullException before Length is read, and
            // only "" reaches this check.
            if (value.Length == 0)
                throw new ArgumentException(name + " cannot be empty.", name);
        }
    }
}
