/*
 * Holds a reply's subject, plain-text and HTML bodies, their quoted forms, and an IMail in
 * Original; every property is settable and may be null.
 */
using System.Reflection;

namespace Limilabs.Mail
{
    [Obfuscation(Feature = "Apply to member * when property: renaming", Exclude = true)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class ReplyTemplateData
    {
        public string? Subject { get; set; }
        public string? Text { get; set; }
        public string? Html { get; set; }
        public string? QuoteText { get; set; }
        public string? QuoteHtml { get; set; }
        public IMail? Original { get; set; }
    }
}
