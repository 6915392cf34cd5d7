/*
 * Turns mailbox text into MailBox values. Parse matches one mailbox against ordered alternatives
 * covering a quoted or plain display name and a bracketed or bare address. Split cuts a list at
 * top-level commas and hands each piece to MailAddressParser.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Limilabs.Mail.Headers;

class MailBoxParser
{
    const string ValidMimeType = @"(([^\s,;<>]*|"".*"")@[^\s,;<>]*?)";
    const string FreeMimeType = @"([^,;<>]*@[^,;<>]*?)";
    /// <summary>
    /// Alternatives are tried left to right, so a quoted name with a bracketed address wins over
    /// looser forms; the last one, a plain name, accepts any remaining non-empty text.
    /// </summary>
    const string AllType = @"(""(?<quotedname>.*?)""\s*<\s*(?<address>([^,;<>]*@[^,;<>]*?))\s*>|""(?<quotedname>.*?)""\s*<\s*>|<\s*(?<address>([^,;<>]*@[^,;<>]*?))\s*>|(?<name>.*?)\s*<\s*(?<address>([^,;<>]*@[^,;<>]*?))\s*>|(?<address>(([^\s,;<>]*|"".*"")@[^\s,;<>]*?))|(?<name>.*?)\s*(?<address>(([^\s,;<>]*|"".*"")@[^\s,;<>]*?))|""(?<quotedname>.*?)""|(?<name>.+?))";

    // Anchored: unanchored, the lazy domain of a bare "a@b.c" would match just "a@".
    static readonly Regex _reg = new(
        "^" + AllType + "$",
        RegexOptions.ExplicitCapture);

    public MailBox Parse(string value)
    {
        value = value.Trim();

        var addr = _reg.Match(value);

        string? domain = null;
        string? name = null;

        if (addr.Success)
        {
            // A quoted name goes through RegexReplace before header decoding; a plain name is only
            // decoded.
            if (addr.Groups["quotedname"].Success)
            {
                name = addr.Groups["quotedname"].Value;
                name = new RegexReplace(name).Value();
                name = HeaderCoding.Decode(name);
            }
            else if (addr.Groups["name"].Success)
            {
                name = addr.Groups["name"].Value;
                name = HeaderCoding.Decode(name);
            }

            if (addr.Groups["address"].Success)
            {
                var mailbox = MailBox.CreateWithoutValidation(addr.Groups["address"].Value);

                domain = RegexEscape.Escape(mailbox.LocalPart.Trim());

                if (mailbox.DomainPart != null)
                {
                    domain += '@' + RegexEscape.Escape(mailbox.DomainPart.
                        HeaderValueToLower());
                }
            }
        }

        // If nothing matched or no address group succeeded, the address stays null and only the
        // name, if any, is kept.
        return MailBox.CreateWithoutValidation(domain, name);
    }

    public List<MailBox> Split(string? value)
    {
        var ret = new List<MailBox>();

        if (value == null)
            return ret;

        if (value.Trim() == "")
            return ret;

        var splitter = new MailBoxSplitterEnumerator(value);
        var enumerator = new StringEnumerator(value);
        foreach (var word in enumerator.Split(splitter, int.MaxValue))
        {
            // A group ("name: a@b, c@d;") stays one word; it is flattened into its mailboxes.
            ret.AddRange(new MailAddressParser().ParseOne(word).Pack());
        }

        return ret;
    }
}
