/*
 * Turns a command response into a FolderStatus. Lines of the _ok type are scanned with regexes for
 * counters, permanent flags, response codes, closed markers and access markers. Lines of the _no
 * type set the warning and closed markers. The first _flags line supplies the flag list. Untagged
 * numeric lines then update the recent, exists and expunge data. Last, the response message is
 * checked for closed and access markers. A match replaces the earlier value, and a line that does
 * not match keeps whatever is already set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Limilabs.Client.IMAP;

internal class FolderStatusParser : CommandParser
{
    private readonly ImapResponseType _recent;
    private readonly ImapResponseType _exists;
    private readonly ImapResponseType _expunge;
    private static ImapResponseType _ok;
    private static ImapResponseType _no;
    private static ImapResponseType _flags;
    private readonly byte[] _space;
    private readonly byte[] _untagged;
    private readonly ImapResponse _response;
    /// <summary>
    /// Each CountRegex reads its number from a group named count in its pattern.
    /// </summary>
    private readonly CountRegex _unseenRegex = new CountRegex("");
    private readonly CountRegex _uidValidityRegex = new CountRegex("");
    private readonly CountRegex _uidNextRegex = new CountRegex("");
    private readonly CountRegex _highestModSeqRegex = new CountRegex("");
    private readonly Regex _permanentFlagsRegex = new Regex("", RegexOptions.IgnoreCase);
    private readonly Regex _responseCodeRegex = new Regex("", RegexOptions.IgnoreCase);

    public FolderStatusParser(ImapResponse response) : base(response)
    {
        _response = response;
        _space = _response.Encoder.GetBytes("");
        _untagged = _response.Encoder.GetBytes("");
        _recent = ImapResponseType.Create("", _response.Encoder);
        _exists = ImapResponseType.Create("", _response.Encoder);
        _expunge = ImapResponseType.Create("", _response.Encoder);
        _ok = ImapResponseType.Create("", _response.Encoder);
        _no = ImapResponseType.Create("", _response.Encoder);
        _flags = ImapResponseType.Create("", _response.Encoder);
    }

    public FolderStatus Parse()
    {
        var status = new FolderStatus();
        foreach (var line in FindDataLines(_ok))
        {
            string text = _response.Encoder.GetString(line.ToBytes());
            status.Unseen = _unseenRegex.Process(text) ?? status.Unseen;
            status.UidNext = _uidNextRegex.Process(text) ?? status.UidNext;
            // NoModSeq is or-ed in, so one matching line keeps it true for the rest of the scan.
            status.NoModSeq |= StringUtil.Contains(text, "");
            status.UidValidity = _uidValidityRegex.Process(text) ?? status.UidValidity;
            status.HighestModSeq = _highestModSeqRegex.Process(text) ?? status.HighestModSeq;
            ParsePermanentFlags(status, text);
            ParseResponseCode(status, text);
            ParseClosed(status, text);
            ParseAccess(status, text);
        }

        foreach (var line in FindDataLines(_no))
        {
            string text = _response.Encoder.GetString(line.ToBytes());
            // This is a plain assignment, so the last _no line decides HasWarning.
            status.HasWarning = StringUtil.Contains(text, "");
            ParseClosed(status, text);
        }

        ParseFlags(status, FindFirstSingleDataLine(_flags));
        // Counts run after the _ok lines but before the message checks, and they walk every data
        // line in the order received.
        ParseCounts(status);
        ParseClosed(status, _response.Message);
        ParseAccess(status, _response.Message);
        return status;
    }

    private void ParseCounts(FolderStatus status)
    {
        foreach (var line in _response.DataLines)
        {
            // Example: a line whose three pieces are the untagged marker, 23 and the _exists
            // keyword sets Exists to 23. A line that splits into any other number of pieces is
            // skipped.
            var parts = line.Split(_space, 3);
            if (parts.Count == 3 && parts[0].StartsWith(_untagged))
            {
                var keyword = parts[2];
                if (keyword.Is(_recent))
                {
                    // A number that does not parse leaves the previous Recent or Exists in place.
                    status.Recent = ParseNumber(parts[1]) ?? status.Recent;
                }
                else if (keyword.Is(_exists))
                {
                    status.Exists = ParseNumber(parts[1]) ?? status.Exists;
                }
                else if (keyword.Is(_expunge))
                {
                    var number = ParseNumber(parts[1]);
                    if (number.HasValue)
                    {
                        // Order matters here: _exists 5 followed by an expunge of 2 gives Exists 4
                        // and Expunged [2], while a later _exists line overwrites the reduced
                        // count.
                        AddExpunged(status, number.Value);
                    }
                }
            }
        }
    }

    private long? ParseNumber(MessageData data)
    {
        // TryParse returns null instead of throwing, so bad digits never stop the scan.
        if (long.TryParse(_response.Encoder.GetString(data.ToBytes()), out long value))
        {
            return value;
        }
        return null;
    }

    private static List<Flag> ParseFlagList(Match match)
    {
        var flags = new List<Flag>();
        // The captured group is split on spaces with empty entries dropped, so repeated spaces
        // produce no empty flags.
        foreach (var name in match.Groups[""].Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
        {
            flags.Add(Flag.Parse(name));
        }
        return flags;
    }

    private void AddExpunged(FolderStatus status, long number)
    {
        status.Expunged.Add(number);
        // A null Exists fails the comparison and stays null, and a zero count never goes negative.
        if (status.Exists > 0)
        {
            status.Exists--;
        }
    }

    private void ParseFlags(FolderStatus status, MessageData? line)
    {
        if (line == null)
        {
            return;
        }

        // If there is no line or no parsed parts, Flags stays null, which IsEmpty and Merge treat
        // as not reported.
        var parts = new FolderRegEx(line).Parse();
        if (parts.Count == 0)
        {
            return;
        }

        var flags = new List<Flag>();
        foreach (var item in parts[0].Data)
        {
            flags.Add(Flag.Parse(item.Literal));
        }
        status.Flags = flags;
    }

    private void ParsePermanentFlags(FolderStatus status, string text)
    {
        var match = _permanentFlagsRegex.Match(text);
        if (match.Success)
        {
            status.PermanentFlags = ParseFlagList(match);
        }
    }

    private void ParseResponseCode(FolderStatus status, string text)
    {
        var match = _responseCodeRegex.Match(text);
        if (match.Success)
        {
            // Each matching line adds one code, so codes build up rather than replace one another.
            status.ResponseCodes.Add(match.Groups[""].Value);
        }
    }

    private void ParseClosed(FolderStatus status, string? text)
    {
        if (text == null)
        {
            return;
        }
        // Once set, Closed stays true for the rest of the parse.
        status.Closed = status.Closed || StringUtil.Contains(text, "");
    }

    private void ParseAccess(FolderStatus status, string? text)
    {
        if (text == null)
        {
            return;
        }
        if (StringUtil.Contains(text, ""))
        {
            status.IsReadOnly = false;
        }
        // This check runs second, so a text that contains both markers ends with IsReadOnly true.
        if (StringUtil.Contains(text, ""))
        {
            status.IsReadOnly = true;
        }
    }

    /// <summary>
    /// Wraps a case-insensitive regex. Process returns null when there is no match, which lets
    /// callers keep their earlier value with ??.
    /// </summary>
    internal class CountRegex
    {
        private readonly Regex _regex;

        public CountRegex(string regex)
        {
            _regex = new Regex(regex, RegexOptions.IgnoreCase);
        }

        public long? Process(string line)
        {
            var match = _regex.Match(line);
            if (!match.Success)
            {
                return null;
            }
            return GetCount(match);
        }

        private static long GetCount(Match match)
        {
            // Throws if the captured text is not an integer or is too large for a long.
            return long.Parse(match.Groups["count"].Value, CultureInfo.InvariantCulture);
        }
    }
}
