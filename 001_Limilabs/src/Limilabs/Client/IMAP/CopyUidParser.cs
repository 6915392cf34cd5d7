/*
 * Reads a UID validity and the source and destination UID sets from a response message with one
 * static regex, expanding each set into single UIDs through SequenceSet. The parameterless
 * constructor leaves both lists null until Parse runs. Parse can be called again on other raw
 * text, and each call resets both lists before matching.
 */
using System.Text.RegularExpressions;
using System.Globalization;
using _ = __0.__00;

namespace Limilabs.Client.IMAP
{
    class CopyUidParser
    {
        static readonly Regex _regex = new Regex( @"(?:\((?:UID\s+(>UID<))\s+|())(?:FLAGS\s+\((.*?)\)|())\)" );
        long? _uidValidity;
        System.Collections.Generic.List<long> _destinationUids;
        System.Collections.Generic.List<long> _sourceUids;

        /// <summary>
        /// The boolean result of Parse is discarded here, so a caller sees a failed match only as
        /// empty lists and a null UidValidity.
        /// </summary>
        public CopyUidParser(ImapResponse response)
        {
            Parse(response.Message);
        }

        public CopyUidParser()
        {
        }

        public bool Parse(string rawData)
        {
            // Both lists are replaced with empty ones first, so a failed match returns false with
            // empty lists and never leaves lists from an earlier call.
            DestinationUids = new System.Collections.Generic.List<long>();
            SourceUids = new System.Collections.Generic.List<long>();

            var match = _regex.Match(rawData);
            if (match.Success)
            {
                if (match.Groups[_.__0(134)].Success)
                {
                    (UidValidity) = (long.Parse(match.Groups[_.__0(134)].Value, NumberFormatInfo.InvariantInfo));
                }
                // When a group did not take part, its list stays empty. When it did, the list is
                // replaced whole by the expanded set.
                if (match.Groups[____00._0("vYOLg1CIFQLqciapWMgfiQ==")].Success)
                {
                    (SourceUids) = SequenceSet.Parse(match.Groups[____00._0("vYOLg1CIFQLqciapWMgfiQ==")].Value).GetIds();
                }
                if (match.Groups[____00._0("gIUacRBymho3+LVLmYBziw==")].Success)
                {
                    (DestinationUids) = SequenceSet.Parse(match.Groups[____00._0("gIUacRBymho3+LVLmYBziw==")].Value).GetIds();
                }
                // True means only that the regex matched, and any of the three values may still be
                // missing.
                return true;
            }
            return false;
        }

        public long? UidValidity
        {
            get
            {
                return _uidValidity;
            }
            private set
            {
                (_uidValidity) = (value);
            }
        }
        public System.Collections.Generic.List<long> DestinationUids
        {
            get
            {
                return _destinationUids;
            }
            private set
            {
                (_destinationUids) = (value);
            }
        }
        public System.Collections.Generic.List<long> SourceUids
        {
            get
            {
                return _sourceUids;
            }
            private set
            {
                (_sourceUids) = (value);
            }
        }
    }
}
