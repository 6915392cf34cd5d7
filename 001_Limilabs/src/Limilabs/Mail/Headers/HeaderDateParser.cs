/*
 * Parses and renders email date headers. Parse decodes and trims the value, applies a digit fix
 * from a regex pattern, and removes a leading weekday name. It then tries, in order, the fixed
 * formats, a trailing time-zone name, and a general invariant-culture parse. Rendering uses
 * Constant.HeaderDateFormat, and for non-UTC dates it removes the last ':' of the result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Limilabs.Mail.Headers
{
    internal class HeaderDateParser
    {
        /// <summary>
        /// Four exact formats, covering dates with or without a weekday and with or without a zone
        /// offset.
        /// </summary>
        private static readonly String[] formats = new[]
               {
                  "ddd',' dd MMM yyyy HH':'mm':'ss z",
                  "ddd',' dd MMM yyyy HH':'mm':'ss",
                  "dd MMM yyyy HH':'mm':'ss z",
                  "dd MMM yyyy HH':'mm':'ss"
               };
        public static string RenderHeaderDate(DateTime date)
        {
            // UTC dates are formatted as they are. Other dates are formatted and then passed to
            // RegSanitize, which drops the last ':' in the text.
            if (date.Kind == DateTimeKind.Utc)
                return date.ToUniversalTime().ToString(Constant.HeaderDateFormat, DateTimeFormatInfo.InvariantInfo);
            else
                return RegSanitize(date.ToString(Constant.HeaderDateFormat, DateTimeFormatInfo.InvariantInfo));
        }
        public static DateTime? Parse(string value)
        {
            // Null or empty input returns null before decoding.
            if (String.IsNullOrEmpty(value))
                return null;
            
            value = HeaderCoding.Decode(value);

            value = value.Trim();
            value = SanitykiseValue(value);

            // The weekday is removed before any parse attempt, so the exact formats that start
            // with a weekday match only when no known day name was found.
            value = StipLeadingDayOfWeek(value);
            // Each later parse step runs only if the earlier one returned null.
            DateTime? time = ParseTimeZoneDate(value);
            if (time == null)
            {
                time = ParseTimeZoneOffset(value);
            }

            if (time == null)
            {
                return ParseAssumeLocal(value);
            }

            return time;
        }

        private static string StipLeadingDayOfWeek(string value)
        {
            var days = new[]
                {
                    Constant.Monday, Constant.Tuesday, Constant.Wednesday, Constant.Thursday,
                    Constant.Friday, Constant.Saturday, Constant.Sunday
                };

            foreach (string day in days)
            {
                // On a match, the day name and any commas, spaces and tabs around the rest are
                // removed. Only the first matching day is stripped.
                if (TextMatch.StartsWith(value, day))
                {
                    value = value.Substring(day.Length);
                    value = value.Trim(',', ' ', '\t');
                    return value;
                }
            }

            return value;
        }

        /// <summary>
        /// Treats the last space-separated token as a time-zone name and converts the date to local
        /// time. For example, a zone with Offset 120 turns 10:00 into 08:00 UTC before ToLocalTime
        /// runs.
        /// </summary>
        private static DateTime? ParseTimeZoneOffset(string value)
        {
            value = value.Trim();

            int lastSpace = value.LastIndexOf(' ');
            if (lastSpace == -1)
                return null;

            // Returns null when there is no space or the token is not a known zone. Parse then
            // falls back to the general parse of the whole value.
            Timezone zone = Timezone.Find(StringUtility.Normalize(value.Substring(lastSpace + 1)));
            if (zone == null)
                return null;

            DateTime? local = ParseAssumeLocal(value.Substring(0, lastSpace));
            if (local == null)
                return null;

            DateTime shifted = local.Value.AddMinutes(-zone.Offset);
            // Rebuilding the value marks it as UTC, so that ToLocalTime converts it. Fractions of
            // a second are dropped.
            return new DateTime(shifted.Year, shifted.Month, shifted.Day,
                shifted.Hour, shifted.Minute, shifted.Second, DateTimeKind.Utc).ToLocalTime();
        }

        private static DateTime? ParseAssumeLocal(string value)
        {
            DateTime result;
            // Returns null on failure instead of throwing.
            if (!DateTime.TryParse(value, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out result))
                return null;

            return result;
        }

        private static DateTime? ParseTimeZoneDate(string value)
        {
            DateTime result;
            if (!DateTime.TryParseExact(value, formats, DateTimeFormatInfo.InvariantInfo,
                DateTimeStyles.AllowWhiteSpaces, out result))
                return null;

            return result;
        }

        /// <summary>
        /// Try to fix syntax errors like 
        /// http://tools.ietf.org/html/rfc2822#section-3.3
        /// http://www.w3.org/Protocols/rfc822/#z28
        /// </summary>
        internal static string SanitykiseValue(string value)
        {
            // A new Regex is built from Constant.SanitizeDatePattern on each call.
            var match = new Regex(Constant.SanitizeDatePattern, RegexOptions.None).Match(value);

            if (match.Success)
            {
                string n = match.Groups["numeric"].Value;
                // Each occurrence of the text captured as "numeric" in the value gets a leading
                // "0".
                value = value.Replace(n, "0" + n);
            }

            return value;            
        }
        internal static String RegSanitize(string v)
        {            
            // A string with no ':' makes LastIndexOf return -1, and Remove then throws.
            return v.Remove(v.LastIndexOf(':'), 1);
        }
    }
}
