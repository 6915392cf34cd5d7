/*
 * Turns address header text into MailAddress objects. Parse splits the text into mailbox slices
 * and passes each one to ParseOne. ParseOne first tries the slice as a named group, whose inner
 * list is parsed recursively into a MailGroup, and otherwise hands it to MailBoxParser.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Limilabs.Mail.Headers;

public class MailAddressParser
{
    /// <summary>
    /// Parses single email address.
    /// </summary>
    /// <param name="text">Email address.</param>
    /// <returns>MailAddress</returns>
    public MailAddress ParseOne(string text)
    {
        // A slice matching GroupRegex becomes a MailGroup; anything else is treated as a single
        // mailbox.
        Match match = _regex.Match(text);
        if (match.Success)
            return MailAddressFromGroup(match);
        
        return new MailBoxParser().Parse(text);
    }

    /// <summary>
    /// Parses list of email addresses.
    /// </summary>
    /// <param name="text">Email addresses.</param>
    /// <returns>MailAddress list.</returns>
    public List<MailAddress> Parse(string? text)
    {
        List<MailAddress> result = new List<MailAddress>();

        if (text is null)
            return result;

        // Whitespace-only input gives an empty list, just like null.
        if (text.Trim() == "")
            return result;

        MailBoxSplitterEnumerator slicer = new MailBoxSplitterEnumerator(text);
        StringEnumerator finder = new StringEnumerator(text);
        // Int32.MaxValue puts no practical limit on the number of slices.
        List<String> slices = finder.Split(slicer, Int32.MaxValue);

        foreach (String slice in slices)
        {
            // Empty or whitespace slices are skipped instead of being parsed.
            if (string.IsNullOrWhiteSpace(slice))
                continue;
            
            result.Add(ParseOne(slice));
        }

        return result;
    }

    /// <summary>
    /// The group name has its quotes removed and is then header-decoded, so it can hold encoded
    /// words.
    /// </summary>
    private static MailAddress MailAddressFromGroup(Match match)
    {
        // group name (if exists)
        string? name = HeaderCoding.Decode(
            new QuotationRemoval(match.Groups[Base.NameSubgroup].Value).Get());

        // list of addresses
        List<MailAddress> addresses = new MailAddressParser().Parse(match.Groups[Base.GroupSubgroup].Value);

        // group got
        return new MailGroup(name, addresses);
    }

    static readonly Regex _regex = new Regex(Base.GroupRegex, RegexOptions.ExplicitCapture);
}
