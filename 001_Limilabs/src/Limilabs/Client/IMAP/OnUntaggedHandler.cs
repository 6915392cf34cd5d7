/*
 * Turns one server reply into a FolderStatus by scanning every line in order, then the tagged
 * completion text. A count or code seen later overwrites an earlier one, while EXPUNGE numbers
 * pile up in arrival order. CLOSED sets Closed, and any code it does not know is kept by name in
 * ResponseCodes.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Reads what a reply tells about the selected folder: the untagged EXISTS, RECENT, EXPUNGE and
    /// FLAGS lines and the OK codes UNSEEN, UIDNEXT, UIDVALIDITY, HIGHESTMODSEQ, NOMODSEQ,
    /// PERMANENTFLAGS, READ-ONLY and READ-WRITE. Handle returns them as the changes to merge.
    /// </summary>
    internal class OnUntaggedHandler
    {
        /// <summary>
        /// Matches "* 12 EXISTS": group 1 is the number and group 2 the keyword, and \b stops a
        /// longer word such as EXISTSX from matching.
        /// </summary>
        private static readonly Regex _count = new Regex(@"^\* (\d+) (EXISTS|RECENT|EXPUNGE)\b", RegexOptions.IgnoreCase);
        /// <summary>
        /// Matches a code at the start of the text, e.g. "[UIDNEXT 4392] Predicted": group 1 is the
        /// name, and group 2 is the argument up to the bracket, empty when there is none.
        /// </summary>
        private static readonly Regex _code = new Regex(@"^\[([A-Z-]+)(?: ([^\]]*))?\]", RegexOptions.IgnoreCase);
        private readonly ImapResponse _response;

        public OnUntaggedHandler(ImapResponse response)
        {
            _response = response;
        }

        public FolderStatus Handle()
        {
            var status = new FolderStatus();
            foreach (string line in _response.Lines)
            {
                Match count = _count.Match(line);
                if (count.Success)
                {
                    // \d+ lets only digits through, so Parse can throw only for a number beyond
                    // long's range.
                    long number = long.Parse(count.Groups[1].Value);
                    switch (count.Groups[2].Value.ToUpperInvariant())
                    {
                        case "EXISTS": status.Exists = number; break;
                        case "RECENT": status.Recent = number; break;
                        // EXPUNGE is the only keyword left, and each one adds its number,
                        // duplicates kept.
                        default: status.Expunged.Add(number); break;
                    }
                }
                else if (line.StartsWith("* FLAGS ", StringComparison.OrdinalIgnoreCase))
                {
                    // Substring(8) drops "* FLAGS ", leaving the parenthesized list.
                    status.Flags = ParseFlags(line.Substring(8));
                }
                else if (line.StartsWith("* OK ", StringComparison.OrdinalIgnoreCase))
                {
                    ApplyCode(status, line.Substring(5));
                }
            }
            // Only a positive completion is read, after the untagged lines, so its code (e.g.
            // [READ-WRITE]) wins over theirs; a null message becomes empty text and matches no
            // code.
            if (_response.Status == ImapResponseStatus.Positive)
                ApplyCode(status, _response.Message ?? string.Empty);
            return status;
        }

        private static void ApplyCode(FolderStatus status, string text)
        {
            Match code = _code.Match(text);
            if (!code.Success)
                return;

            // Empty for a bare code, so a numeric code sent without a value gives null.
            string value = code.Groups[2].Value;
            switch (code.Groups[1].Value.ToUpperInvariant())
            {
                case "UNSEEN": status.Unseen = ParseNumber(value); break;
                case "UIDNEXT": status.UidNext = ParseNumber(value); break;
                case "UIDVALIDITY": status.UidValidity = ParseNumber(value); break;
                case "HIGHESTMODSEQ": status.HighestModSeq = ParseNumber(value); break;
                case "NOMODSEQ": status.NoModSeq = true; break;
                case "PERMANENTFLAGS": status.PermanentFlags = ParseFlags(value); break;
                case "READ-ONLY": status.IsReadOnly = true; break;
                case "READ-WRITE": status.IsReadOnly = false; break;
                case "CLOSED": status.Closed = true; break;
                // Stored with the server's spelling, not upper-cased.
                default: status.ResponseCodes.Add(code.Groups[1].Value); break;
            }
        }

        private static long? ParseNumber(string value)
        {
            return long.TryParse(value, out long number) ? number : (long?)null;
        }

        private static List<Flag> ParseFlags(string list)
        {
            List<TokenPart> parts = TokenPart.ParseList(list);
            // Only the first token, the parenthesized list, is read: "(\Seen \Deleted)" gives two
            // flags, and no token gives an empty list.
            return parts.Count == 0 ? new List<Flag>() : parts[0].GetParts().ConvertAll(x => new Flag(x.GetString()));
        }
    }
}
