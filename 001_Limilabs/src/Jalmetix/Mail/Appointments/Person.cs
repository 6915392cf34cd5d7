/*
 * Holds a common name and email address and maps them to and from one calendar header. The name
 * goes into the CN parameter and the address into the value after a MAILTO prefix. Parse resets
 * both fields, strips quotes from CN with ParseCN, and extracts the address with a
 * case-insensitive regex. Participant extends both methods with its own parameters.
 */
using System;
using System.Text.RegularExpressions;

namespace Limilabs.Mail.Appointments
{
    [Serializable]
    public class Person
    {
        string cn;
        string email;

        /// <summary>
        /// Matches the whole value and ignores case. Group 1 is everything after the prefix, so
        /// "mailto:someone" gives "someone".
        /// </summary>
        private static readonly Regex emailPattern = new Regex(@"^MAILTO:(.+)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Constructs a new Person and sets the common name and email address.
        /// </summary>
        public Person(string cn, string email)
        {
            Cn = cn;
            Email = email;
        }

        internal Person(Person person)
        {
            Cn = person.Cn;
            Email = person.Email;
        }

        internal Person()
        {
            // no var to init
        }

        /// <summary>
        /// Normally, this is the person's name.
        /// </summary>
        public string Cn
        {
            get { return cn; }
            set { cn = value; }
        }

        /// <summary>
        /// This is the person's email address.
        /// </summary>
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        // Parses and renders objects for use in calendar headers
        public virtual void Render(CalendarHeader header)
        {
            // Cn is wrapped in double quotes, so a null Cn becomes an empty quoted string. A null
            // Email leaves only the MAILTO prefix.
            header.Parameters[Constants.CN] = "\"" + Cn + "\"";
            header.Value = Constants.MAILTO + Email;
        }

        public virtual void Parse(CalendarHeader header)
        {
            // Both fields are cleared first, so a header without CN, or without a value matching
            // the pattern, leaves them null.
            Cn = null;
            Email = null;
            string str = header.GetParameter(Constants.CN);
            if (str != null)
                Cn = ParseCN(str);

            Match m = emailPattern.Match(header.Value);
            if (m.Success)
                Email = m.Groups[1].Value;
        }

        internal static string ParseCN(string value)
        {
            // Null, empty and one-character values are returned unchanged. A lone quote would
            // otherwise pass both the start and end checks, and Substring(1, -1) would throw.
            if (string.IsNullOrEmpty(value) || value.Length == 1)
            {
                return value;
            }
            // Strips one matching pair of quotes, so "\"Sales\"" becomes Sales. A value quoted on
            // one side only is returned unchanged.
            if (value.StartsWith(Constants.STRING_BEGIN_QUOTE) && value.EndsWith(Constants.STRING_BEGIN_QUOTE))
            {
                return value.Substring(1, value.Length - 2);
            }
            if (value.StartsWith(Constants.STRING_BEGIN_SMART_QUOTE) && value.EndsWith(Constants.STRING_BEGIN_SMART_QUOTE))
            {
                return value.Substring(1, value.Length - 2);
            }
            return value;
        }
    }
}
