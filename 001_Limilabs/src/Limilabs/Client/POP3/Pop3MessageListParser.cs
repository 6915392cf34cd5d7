/*
 * Reads a multi-line POP3 listing whose lines each hold two numbers into a dictionary from the
 * first number to the second.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Limilabs.Client.POP3
{
    internal class Pop3MessageListParser
    {
        private readonly Pop3MultiLineResponse _response;

        public Pop3MessageListParser( Pop3MultiLineResponse response )
        {
            _response = response;
        }

        /// <summary>Parses response lines holding two numbers each.</summary>
        /// <returns>Dictionary keyed by the first number of each line.</returns>
        public Dictionary<long, long> Parse()
        {
            //  1 132188
            //  2 128427
            //  3 116164
            //  4 112307
            //  5 104136    

            var result = true;
            var list = new Dictionary<long, long>();
            foreach ( var line in _response.GetLineList() )
            {
                // Splits into at most two parts; a line with a single field gives one part and is
                // skipped.
                var parts = line.Split( new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries );

                long id, uid;
                // Both parts must parse as invariant-culture integers; surrounding white space is
                // allowed but a sign is not, so "-1 5" or "3 abc" is dropped without error.
                if (parts.Length == 2 && result
                    && long.TryParse( parts[0], NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture.NumberFormat, out id )
                    && long.TryParse( parts[1], NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture.NumberFormat, out uid ))
                {
                    // A repeated first number makes Add throw ArgumentException rather than
                    // overwrite the earlier entry.
                    list.Add( id, uid );
                }
            }

            return list;
        }
    }
}
