using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Limilabs.Mail.Appointments
{
    /// <summary>
    /// Converts between TimeSpan and the iCalendar DURATION value (RFC 5545 section 3.3.6), such as
    /// -PT15M, P1D or P2W.
    /// </summary>
    internal static class TimeSpanConvert
    {
        static readonly Regex durationPattern = new Regex(
            @"^(?<sign>[+-])?P(?:(?<weeks>\d+)W)?(?:(?<days>\d+)D)?(?:T(?:(?<hours>\d+)H)?(?:(?<minutes>\d+)M)?(?:(?<seconds>\d+)S)?)?$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Tells a duration (starting with P, +P or -P) from a date-time.
        /// </summary>
        public static bool IsTimeSpan(string value)
        {
            if (value == null)
                return false;
            value = value.Trim().ToUpperInvariant();
            return value.StartsWith("P") || value.StartsWith("+P") || value.StartsWith("-P");
        }

        /// <summary>
        /// Parses a duration; null, or text that is not one, gives null.
        /// </summary>
        public static TimeSpan? ToTimeSpan(string value)
        {
            if (value == null)
                return null;

            Match m = durationPattern.Match(value.Trim());
            if (!m.Success)
                return null;

            TimeSpan result = new TimeSpan(
                7 * Number(m, "weeks") + Number(m, "days"),
                Number(m, "hours"),
                Number(m, "minutes"),
                Number(m, "seconds"));
            return m.Groups["sign"].Value == "-" ? result.Negate() : result;
        }

        /// <summary>
        /// Formats a duration, e.g. -15 minutes as -PT15M; null gives null and zero gives PT0S.
        /// </summary>
        public static string ToString(TimeSpan? value)
        {
            if (value == null)
                return null;

            TimeSpan span = value.Value;
            StringBuilder sb = new StringBuilder();
            if (span < TimeSpan.Zero)
                sb.Append('-');
            span = span.Duration();
            sb.Append('P');

            // Parts below a second are not written.
            if (span.Days == 0 && span.Hours == 0 && span.Minutes == 0 && span.Seconds == 0)
                return sb.Append("T0S").ToString();

            if (span.Days > 0)
                sb.Append(span.Days.ToString(CultureInfo.InvariantCulture)).Append('D');
            if (span.Hours > 0 || span.Minutes > 0 || span.Seconds > 0)
            {
                sb.Append('T');
                if (span.Hours > 0)
                    sb.Append(span.Hours.ToString(CultureInfo.InvariantCulture)).Append('H');
                if (span.Minutes > 0)
                    sb.Append(span.Minutes.ToString(CultureInfo.InvariantCulture)).Append('M');
                if (span.Seconds > 0)
                    sb.Append(span.Seconds.ToString(CultureInfo.InvariantCulture)).Append('S');
            }
            return sb.ToString();
        }

        static int Number(Match m, string group)
        {
            Group g = m.Groups[group];
            return g.Success ? int.Parse(g.Value, CultureInfo.InvariantCulture) : 0;
        }
    }
}
