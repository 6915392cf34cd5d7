/*
 * Turns a DKIM-Signature tag list into a DKIMSignatureInfo. ParseTags builds a case-insensitive
 * tag map, and Parse reads each tag from it through helpers: Strip drops whitespace, Number reads
 * plain digits, Time turns Unix seconds into UTC, and Base64 decodes. Malformed values end up as
 * null, or as -1 for l=, so IsValid rejects them afterwards. DomainKeyParser also uses ParseTags
 * and Strip to read key records.
 */
namespace Limilabs.Mail.DKIM
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Reads the tag list of a DKIM-Signature header value into a DKIMSignatureInfo. Missing or
    /// malformed tags are left empty, so IsValid tells whether the result can be verified.
    /// </summary>
    internal class DkimSignatureParser
    {
        private static readonly Regex Whitespace = new Regex(@"\s+");

        public DKIMSignatureInfo Parse(string headerValue)
        {
            // A null value gives no info at all, not an empty one.
            if (headerValue == null)
                return null;

            Dictionary<string, string> tags = ParseTags(headerValue);
            // A missing c= splits to one empty part, so both halves become simple; "c=relaxed"
            // gives relaxed/simple.
            string[] canonicalization = (Tag(tags, "c") ?? string.Empty).Split('/');
            // A folded h= may hold spaces or line breaks, so whitespace goes before splitting on
            // ':'.
            string headers = Strip(Tag(tags, "h"));
            // A malformed l= comes back as -1, which IsValid rejects; values above int.MaxValue
            // are clamped.
            long? length = Number(Tag(tags, "l"));
            // Setting Signature sets IsSigned only for non-empty bytes, so a missing or
            // undecodable b= leaves the info unsigned.
            var info = new DKIMSignatureInfo
            {
                Version = Tag(tags, "v"),
                HashAlgorithmName = Tag(tags, "a"),
                HeaderCanonicalization = ParseCanonicalization(canonicalization[0]),
                BodyCanonicalization = ParseCanonicalization(canonicalization.Length > 1 ? canonicalization[1] : null),
                Domain = Tag(tags, "d"),
                Selector = Tag(tags, "s"),
                Identity = Tag(tags, "i"),
                SignedHeaders = string.IsNullOrEmpty(headers) ? new List<string>() : new List<string>(headers.Split(':')),
                Length = length == null ? (int?)null : (int)Math.Min(length.Value, int.MaxValue),
                Timestamp = Time(Tag(tags, "t")),
                Expiration = Time(Tag(tags, "x")),
                BodyHash = Base64(Tag(tags, "bh")),
                Signature = Base64(Tag(tags, "b")),
            };
            return info;
        }

        /// <summary>
        /// Splits "tag=value; tag=value" into trimmed tags and values; the first of a repeated tag
        /// wins, and parts without '=' are skipped.
        /// </summary>
        internal static Dictionary<string, string> ParseTags(string text)
        {
            var tags = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string part in text.Split(';'))
            {
                // The split is at the first '=', so Base64 padding stays in the value: "bh=ab=="
                // gives bh and "ab==".
                int equals = part.IndexOf('=');
                if (equals < 0)
                    continue;
                string name = part.Substring(0, equals).Trim();
                // A repeated tag keeps its first value.
                if (!tags.ContainsKey(name))
                    tags.Add(name, part.Substring(equals + 1).Trim());
            }
            return tags;
        }

        private static string Tag(Dictionary<string, string> tags, string name)
        {
            string value;
            return tags.TryGetValue(name, out value) ? value : null;
        }

        internal static string Strip(string value)
        {
            return value == null ? null : Whitespace.Replace(value, string.Empty);
        }

        /// <summary>A missing value means "simple" (RFC 6376 3.5, c= tag); an unknown one gives null.</summary>
        private static CanonicalizationType ParseCanonicalization(string name)
        {
            // An empty name means simple; an unknown name returns null, which IsValid rejects.
            name = string.IsNullOrEmpty(name) ? CanonicalizationType.Simple.Name : name.Trim();
            foreach (CanonicalizationType known in new[] { CanonicalizationType.Simple, CanonicalizationType.Relaxed, CanonicalizationType.Nowsp })
            {
                if (string.Equals(known.Name, name, StringComparison.OrdinalIgnoreCase))
                    return known;
            }
            return null;
        }

        private static long? Number(string value)
        {
            long number;
            // NumberStyles.None accepts digits only: "-5" or "12a" give -1, while a missing tag
            // gives null.
            if (value == null || !long.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out number))
                return value == null ? (long?)null : -1;
            return number;
        }

        private static DateTime? Time(string value)
        {
            long? seconds = Number(value);
            // The upper bound keeps AddSeconds within DateTime's range; -1 from a malformed value
            // also ends here as null.
            if (seconds == null || seconds < 0 || seconds > 253402300799)
                return null;
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds.Value);
        }

        private static byte[] Base64(string value)
        {
            // Folded b= and bh= values carry whitespace, which is removed before decoding; bad
            // Base64 yields null rather than an exception.
            value = Strip(value);
            if (string.IsNullOrEmpty(value))
                return null;
            try
            {
                return Convert.FromBase64String(value);
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
