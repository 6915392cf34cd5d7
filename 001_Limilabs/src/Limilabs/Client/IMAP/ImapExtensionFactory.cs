namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Turns one word of a CAPABILITY list ("IDLE", "AUTH=PLAIN", "THREAD=REFERENCES") into its
    /// extension; a value after '=' goes to the extension that keeps one.
    /// </summary>
    internal class ImapExtensionFactory
    {
        public ImapExtension Create(string capability)
        {
            int equals = capability.IndexOf('=');
            string name = equals < 0 ? capability : capability.Substring(0, equals);

            ImapExtension extension;
            switch (name.ToUpperInvariant())
            {
                case "AUTH": extension = new ImapAuthExtension(); break;
                case "THREAD": extension = new ImapThreadExtension(); break;
                case "SORT": extension = new ImapSortExtension(); break;
                case "UTF8": extension = new ImapUTF8Extension(); break;
                case "APPENDLIMIT": extension = new ImapAppendLimitExtension(); break;
                default: return new ImapExtension(capability);
            }

            if (equals >= 0)
                extension.ParseValue(capability.Substring(equals + 1));
            return extension;
        }
    }
}
