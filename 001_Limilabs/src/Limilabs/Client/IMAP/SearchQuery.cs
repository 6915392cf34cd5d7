/*
 * Builds IMAP query elements from strings and decides, for each value, whether it is sent as a
 * literal, a quoted string or bare text. AString holds that decision order. The folder helpers
 * feed it names that ImapUtf7 may encode first, depending on Configuration.IsUtf8Enabled and the
 * folder options in ImapConfiguration.
 */
using System;

namespace Limilabs.Client.IMAP
{
    class SearchQuery
    {
        /// <summary>
        /// The double-quote character; it wraps quoted values and is also what folder names are
        /// tested for.
        /// </summary>
        const string marker = "\"";

        /// <summary>
        /// .Net typical string encoding.
        /// Use Utf8.
        /// </summary>
        public System.Text.Encoding Encoding { get; set; }

        /// <summary>
        /// Context of the search query.
        /// </summary>
        public ImapConfiguration Configuration { get; set; }

        public SearchQuery()
        {
            // Defaults are UTF-8 and a new ImapConfiguration, and callers may replace either one
            // through the setters.
            this.Encoding = Web.Utf8;
            this.Configuration = new ImapConfiguration();
        }

        public Unquoted Quote(string value)
        {
            Guard.NotNull(value, "value");

            // Wraps the ImapString.Quote result in double quotes.
            return new Unquoted(marker + ImapString.Quote(value) + marker);
        }

        public Unquoted Unquote(string value)
        {
            Guard.NotNull(value, "value");

            return new Unquoted(value);
        }

        public Literal Literal(string value)
        {
            // Bytes come from Encoding, so the literal's length counts encoded bytes, not
            // characters.
            return this.Literal(this.Encoding.GetBytes(value));
        }

        public Literal Literal(byte[] content)
        {
            return new Literal(content);
        }

        /// <summary>
        /// Command unquoted and unliterated.
        /// </summary>
        public Search Command(string value)
        {
            // The only check here is that the value is ASCII.
            Guard.IsTrue(StringHelper.IsAscii(value), "Value must be 1 character long.");

            return this.Unquote(value);
        }

        public Search AString(string s, bool forceLiteral = false, bool forceQuoted = false)
        {
            Guard.NotNull(s, "s");

            // A literal beats quoting: with UTF-8 off, "Zürich" is sent as a literal even when
            // forceQuoted is true.
            if (NeedsLiteral(s) || forceLiteral)
                return this.Literal(s);

            // "INBOX" is sent bare, while "My Folder" contains whitespace and is quoted.
            if (NeedsQuoting(s) || forceQuoted)
                return this.Quote(s);

            return this.Unquote(s);
        }

        public Search Flag(Flag f)
        {
            return this.Unquote(f.FullName);
        }

        public Search FolderName(string folderName)
        {
            return FolderString(EncodeFolderName(folderName));
        }

        public Search Folder(FolderInfo folder, bool withSeparator)
        {
            string name;
            // The inbox is always sent as FolderInfo.InboxName, whatever its stored or encoded
            // name.
            if (folder.IsInbox)
                name = FolderInfo.InboxName;
            else
            {
                // A stored encoded name is preferred; otherwise the display name is encoded.
                var encode = folder.EncodedName ?? this.EncodeFolderName(folder.Name);
                name = encode;
            }

            if (withSeparator)
                if (folder.SeparatorCharacter.HasValue && name != "")
                    name += folder.SeparatorCharacter.ToString();

            return FolderString(name);
        }

        private Search FolderString(string name)
        {
            // A double quote forces a literal only when UseLiteralOnDoubleQuoteInFolders is set;
            // AlwaysQuoteFolders then forces quoting, but in AString a literal still wins.
            var useLiteral = this.Configuration.UseLiteralOnDoubleQuoteInFolders && name.Contains(marker);
            return this.AString(name, useLiteral, this.Configuration.AlwaysQuoteFolders);
        }

        private string EncodeFolderName(string folderName)
        {
            // With UTF-8 off, names pass through ImapUtf7; with UTF-8 on, they are sent unchanged.
            if(!this.Configuration.IsUtf8Enabled)
                return new ImapUtf7().Encode(folderName);

            return folderName;
        }

        private bool NeedsLiteral(string s)
        {
            // Since && binds tighter than ||, non-printable text always needs a literal, while
            // non-ASCII text needs one only when UTF-8 is off.
            return StringHelper.HasNonPrintable(s) ||
                   StringHelper.IsAscii(s) == false && Configuration.IsUtf8Enabled == false;
        }

        private bool NeedsQuoting(string s)
        {
            // Empty strings are quoted so they are never sent bare, and with UTF-8 on, non-ASCII
            // text is quoted rather than sent as a literal.
            return string.IsNullOrEmpty(s) ||
                   StringHelper.ContainsWhitespace(s) ||
                   SearchQuery.ContainsWildcard(s) ||
                   SearchQuery.ContainsSpecial(s) ||
                   s.Contains("\r") ||
                   s.Contains("\n") ||
                   s.Contains("{") ||
                   s.Contains("}") ||
                   StringHelper.IsAscii(s) == false && Configuration.IsUtf8Enabled;
        }

        private static bool ContainsSpecial(string s)
        {
            return s.Contains("/EMFCZOS9E33kqukNS2A+w==") ||
                s.Contains("\\");
        }

        private static bool ContainsWildcard(string s)
        {
            return s.Contains("*") || s.Contains("iNAGYmi5GG5/4Ew7KJHkVQ==");
        }
    }
}
