using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    ///<summary>
    /// IMAP Server Capabilities.
    /// <para>All properties on this object reflect server's state at the moment of the authentication !</para>
    ///</summary>
    [___0__(161)]
    public class ImapCapabilities
    {
        /// <summary>
        /// All flags are readonly, so each one is either true for the whole life of the object or
        /// false for the whole life of the object. An extension missing from the server's list ends
        /// up as false, never as an error.
        /// </summary>
        private readonly bool imap4Rev1;
        private readonly bool idle;
        private readonly bool uniqueIdPlus;
        private readonly bool xList;
        private readonly bool sort;
        private readonly bool startTls;
        private readonly bool loginDisabled;
        private readonly bool namespaceSupported;
        private readonly bool quota;
        private readonly bool xGMailExtensions1;
        private readonly bool id;
        private readonly bool saslInitialResponse;
        private readonly bool specialUse;
        private readonly bool move;
        private readonly bool eSearch;
        private readonly bool multiSearch;
        private readonly bool compress;
        private readonly bool utf8;
        private readonly long? appendLimit;
        private readonly bool qresync;
        private readonly bool condStore;
        /// <summary>
        /// Only the references are readonly. The lists themselves are handed out directly by the
        /// public properties, so anything a caller adds to or removes from them changes what this
        /// object reports.
        /// </summary>
        private readonly List<ThreadMethod> threadMethods;
        private readonly List<ImapAuthenticationMethod> authenticationMethods;

        /// <summary>
        /// <para>The IMAP4rev1 protocol is ready for use.</para>
        /// <para>Warning: Until you receive the server greeting, only CAPABILITY command is allowed.</para>
        /// </summary>
        internal bool Imap4Rev1 => imap4Rev1;

        /// <summary>
        /// <para>IDLE command is allowed. Supported by cyrus-imap.org, Dovecot, DBMAIL, Hotmail,</para>
        /// <para>Incredimail, Exchange, IMail and many others. </para>
        /// </summary>
        public bool Idle => idle;

        /// <summary>
        /// <para>UIDPLUS specifies an extension that provides additional responses.</para>
        /// <para>Supported by cyrus-imap.org, Dovecot, DBMAIL and Hotmail but NOT by Exchange, Incredimail, IMail and many others.</para>
        /// </summary>
        public bool UniqueIdPlus => uniqueIdPlus;

        /// <summary>
        /// <para>XLIST extension allows email client to learn which folder has special meaning.</para>
        /// <para>Supported by cyrus-imap.org, Dovecot, DBMAIL, Hotmail and Gmail but NOT by Exchange, Incredimail, IMail and many others.</para>
        /// </summary>
        public bool XList => xList;

        /// <summary>
        /// <para>Capability for IMAP sort extension.</para>
        /// <para>Supported by cyrus-imap.org and Dovecot but NOT by Exchange, Hotmail and Incredimail.</para>
        /// </summary>
        public bool Sort => sort;

        /// <summary>
        /// <para>Server can use TLS/STARTTLS but it is currently disabled. You should immediately send a STARTTLS command.</para>
        /// </summary>
        public bool StartTLS => startTls;

        /// <summary>
        /// <para>Login using plain text password is not possible in the current state.</para>
        /// <para>While this is TRUE, USER and PASS commands will not work.</para>
        /// <para>In many servers this information is rather misleading.</para>
        /// </summary>
        public bool LoginDisabled => loginDisabled;

        /// <summary>
        /// <para>Namespace extension provides a mechanism to detect the syntax and permissible operations.</para>
        /// </summary>
        public bool Namespace => namespaceSupported;

        /// <summary>
        /// <para>Quota extension defines a mechanism to retrieve information about disk space available on given account.</para>
        /// </summary>
        public bool Quota => quota;

        /// <summary>
        /// <para>Server supports additional, proprietary mechanism that allows to search for emails in another languages than english.</para>
        /// <para>Supported by GMail but NOT by Exchange.</para>
        /// </summary>
        public bool XGMailExtensions1 => xGMailExtensions1;

        /// <summary>
        /// <para>ID extension provides a mechanism for a client to send its id and for a client to retrieve server id.</para>
        /// <para>This information is very useful for technical support staff.</para>
        /// <para>Supported by Gmail but NOT by Exchange, cyrus-imap.org, Dovecot, DBMAIL, Hotmail and many others.</para>
        /// </summary>
        public bool ID => id;

        /// <summary>
        /// <para>Client may send its first SASL command without waiting for an empty response.</para>
        /// </summary>
        public bool SASLInitialResponse => saslInitialResponse;

        /// <summary>
        /// <para>Indicates that a server supports SPECIAL_USE extension for
        /// RFC 6154 (https://tools.ietf.org/html/rfc6154).</para>
        /// </summary>
        public bool SpecialUse => specialUse;

        /// <summary>
        /// <para>Indicates that a server supports MOVE extension for RFC 6851
        /// (https://tools.ietf.org/html/rfc6851).</para>
        /// </summary>
        public bool Move => move;

        /// <summary>
        /// <para>
        /// The IMAP SEARCH command has several limitations. – the full
        /// Web-style query language can not be used, for example - submitting
        /// an IMAP command synchronously to the server is mandated although
        /// most servers need a huge amount of time to execute the query;
        /// obtaining the query results can not be paginated as Web UIs do; -
        /// as the complete query must be submitted within a single command, a
        /// client loses network connection during query execution must resubmit
        /// the query once the connection has been reestablished; - the order of
        /// the returned UIDs is not defined; therefore, re-running a query can’t
        /// be used for pagination as new results may be added while re-running
        /// the query.
        /// http://apps.imappwg.info/system/feedback/bugs/images/attach/23/e8/E41QtROddDpipA-OWUmJqA/1/rfc6237.txt
        /// </para>
        /// </summary>
        public bool ESearch => eSearch;

        /// <summary>
        /// <para>Indicates support for the MULTISEARCH extension defined in RFC 7377:
        /// https://tools.ietf.org/html/rfc7377</para>
        /// </summary>
        public bool MultiSearch => multiSearch;

        /// <summary>
        /// <para>
        /// COMPRESS=DEFLATE indicates that the server supports
        /// Compression Mechanism for IMAP4 (https://tools.ietf.org/html/rfc4978).
        /// </para>
        /// </summary>
        public bool Compress => compress;

        /// <summary>
        /// <para>Indicates that server has IMAPUTF8 enabled.</para>
        /// <para>The fact that UTF8=ACCEPT is the only thing that is included in
        /// response does NOT indicate that the server is in the UTF-8 enabled state handling UTF8-specific commands.</para>
        /// </summary>
        public bool UTF8 => utf8;

        /// <summary>
        /// <para>Server returns APPENDLIMIT extension in the form of APPENDLIMIT=nz-number.</para>
        /// <para>The message size that the mailbox will accept via APPEND or COPY is limited.</para>
        /// <para>If no limit is supplied, the value will be null.</para>
        /// </summary>
        public long? AppendLimit => appendLimit;

        /// <summary>
        /// <para>Specifies that server has QRESYNC.</para>
        /// </summary>
        public bool QRESYNC => qresync;

        /// <summary>
        /// <para>Specifies that server has CondStore, modification sequences (Mod-Sequences), for a mailbox.</para>
        /// <para>Note that server can have CondStore even if Mod-Sequence is not supported on current selected mailbox.</para>
        /// </summary>
        public bool CONDSTORE => condStore;

        /// <summary>
        /// <para>List of supported thread methods.</para>
        /// </summary>
        public List<ThreadMethod> ThreadMethods => threadMethods;

        /// <summary>
        /// <para>List of defined authentications methods.</para>
        /// </summary>
        public List<ImapAuthenticationMethod> AuthenticationMethods => authenticationMethods;

        /// <summary>
        /// Takes a snapshot of the server's capabilities at the moment it is built. Every field is
        /// assigned once here and never updated. If the capability list changes, for example after
        /// STARTTLS or after authentication, a new instance has to be built to see the new values.
        /// </summary>
        internal ImapCapabilities(CapabilityList extensions)
        {
            imap4Rev1 = extensions.Supports(ImapExtension.IMAP4rev1);
            idle = extensions.Supports(ImapExtension.Idle);
            uniqueIdPlus = extensions.Supports(ImapExtension.UniqueIdPlus);
            xList = extensions.Supports(ImapExtension.XList);
            sort = extensions.Supports(ImapExtension.Sort);
            // True means the server offers an encryption upgrade. Seen together with
            // LoginDisabled, it signals that plain login should wait until STARTTLS has been sent.
            startTls = extensions.Supports(ImapExtension.StartTLS);
            loginDisabled = extensions.Supports(ImapExtension.LoginDisabled);
            namespaceSupported = extensions.Supports(ImapExtension.Namespace);
            quota = extensions.Supports(ImapExtension.Quota);
            id = extensions.Supports(ImapExtension.ID);
            xGMailExtensions1 = extensions.Supports(ImapExtension.XGMailExtensions1);
            saslInitialResponse = extensions.Supports(ImapExtension.SASLIR);
            specialUse = extensions.Supports(ImapExtension.SpecialUse);
            move = extensions.Supports(ImapExtension.Move);
            eSearch = extensions.Supports(ImapExtension.ESearch);
            multiSearch = extensions.Supports(ImapExtension.MultiSearch);
            compress = extensions.Supports(ImapExtension.Compress);
            // Only reports that the extension was listed by the server. It does not mean the
            // session has already switched to UTF-8 handling.
            utf8 = extensions.Supports(ImapExtension.ImapUTF8);
            // Stays null when the server sent no APPENDLIMIT entry, or one without a value (the
            // limit is per mailbox, RFC 7889), so callers must treat null as
            // "no stated limit" rather than as zero. When the entry is present, its numeric value
            // is copied as is, for example APPENDLIMIT=35882577 gives 35882577.
            appendLimit = extensions.GetExtension<ImapAppendLimitExtension>()?.Value;
            qresync = extensions.Supports(ImapExtension.QRESYNC);
            // Reads the QRESYNC property, so it must stay after the assignment on the line above;
            // moved earlier, it would see false and drop the implied flag. A server announcing
            // QRESYNC is treated as also having CONDSTORE, since QRESYNC builds on mod-sequences,
            // even when CONDSTORE itself is not listed.
            condStore = QRESYNC || extensions.Supports(ImapExtension.CONDSTORE);
            // Whatever list comes back here is stored as is and later returned by ThreadMethods.
            threadMethods = extensions.GetThreadMethods();
            // Stored as is and exposed by AuthenticationMethods. Client code reads this list to
            // choose a sign-in method the server offers.
            authenticationMethods = extensions.GetAuthenticationMethods();
        }
    }
}
