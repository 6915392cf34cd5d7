/*
 * Extracts a UID and a UID validity from a server response message by matching one static regex
 * against it and reading two named groups. Each value stays null when the match fails or its group
 * did not take part, and both are fixed once construction ends.
 */
using System.Text.RegularExpressions;
using System.Globalization;
using _ = __0.__00;

namespace Limilabs.Client.IMAP
{
    class AppendUidParser
    {
        static readonly Regex _regex = new Regex( _.__0(42));

        private readonly long? _uidValidity;
        private readonly long? _uid;

        public AppendUidParser(ImapResponse response)
        {
            var match = _regex.Match( response.Message );
            if (match.Success)
            {
                // long.Parse with the invariant culture reads the digits the same under any thread
                // culture, but it throws when a captured value is not an integer or lies outside
                // the long range.
                if (match.Groups[____00._0("gIUacRBymho3+LVLmYBziw==")].Success)
                {
                    (_uid) = (long.Parse(match.Groups[____00._0("gIUacRBymho3+LVLmYBziw==")].Value, NumberFormatInfo.InvariantInfo));
                }
                if (match.Groups[_.__0(134)].Success)
                {
                    (_uidValidity) = (long.Parse(match.Groups[_.__0(134)].Value, NumberFormatInfo.InvariantInfo));
                }
            }
        }

        public long? UidValidity
        {
            get
            {
                return _uidValidity;
            }
        }

        public long? Uid
        {
            get
            {
                return _uid;
            }
        }
    }
}
