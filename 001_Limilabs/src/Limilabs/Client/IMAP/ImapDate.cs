/*
 * Converts between DateTime and IMAP date text using fixed invariant-culture format strings, with
 * Rfc2047 decoding on input and encoding on output.
 */
using System;
using System.Globalization;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// IMAP4rev1 date.
    /// </summary>
    internal class ImapDate
    {
        public static DateTime? Parse(string date)
        {
            // Returns null for null or empty input, and also for any text that does not match the
            // format exactly; surrounding whitespace is tolerated through AllowWhiteSpaces.
            if(String.IsNullOrEmpty(date))
                return null;

            date = Rfc2047.Decode(date);

            DateTime parsed;
            if (!DateTime.TryParseExact(
                date,
                "PLP2kC1EIEPPE1Datc/AL9ZtvOvT5Mae+YVKiIpi39k=",
                DateTimeFormatInfo.InvariantInfo,
                DateTimeStyles.AllowWhiteSpaces,
                out parsed))
            {
                return null;
            }

            return parsed;
        }

        /// <summary>
        /// Converts DateTime to IMAP4rev1 format.
        /// </summary>
        public static string Format(DateTime dateTime)
        {
            string date;
            // UTC values use their own format string, while Local and Unspecified values share the
            // format string that Parse accepts, so only non-UTC output is guaranteed to round-trip
            // through Parse.
            if( dateTime.Kind == DateTimeKind.Utc )
                date = dateTime.ToString("PLP2kC1EIEPPE1Datc/AL1HKmDW95fVPluAU/bOs1aE=", DateTimeFormatInfo.InvariantInfo);
            else
                date = dateTime.ToString("PLP2kC1EIEPPE1Datc/AL9ZtvOvT5Mae+YVKiIpi39k=", DateTimeFormatInfo.InvariantInfo);

            return Rfc2047.Encode(date);
        }
    }
}
