/*
 * Holds the capabilities a server reported and answers questions about them. Load copies the raw
 * strings, turns each one into an ImapExtension through ImapExtensionFactory, and then builds an
 * ImapCapabilities object from the list itself. Set does the same after it records the server
 * name. Every query reads the converted extension list: some test for one extension, and others
 * gather the method or version carried by each extension of a given subtype. GetPreferredAuthType
 * ranks the advertised authentication methods, and IsStartTlsNeeded builds on that choice.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace Limilabs.Client.IMAP
{
    class CapabilityList
    {
        string _serverName;
        /// <summary>
        /// One converted extension per raw capability string, in the same order; the whole list is
        /// replaced on each Load.
        /// </summary>
        List<ImapExtension> ImapExtensions;
        List<string> _responseCaps;
        ImapCapabilities ImapCapabilities;
        public string ServerName
        {
            get { return _serverName; }
            private set { _serverName = value; }
        }
        /// <summary>
        /// True for a list built by the parameterless constructor, since that constructor loads an
        /// empty array.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return this.ImapExtensions.Count == 0;
            }
        }
        public ImapCapabilities ImapCapabilitiesObject
        {
            get { return this.ImapCapabilities; }
            set { this.ImapCapabilities = value; }
        }

        public CapabilityList() : this(new string[0] { })
        {
        }

        public CapabilityList(IEnumerable<string> caps)
        {
            this.Load(caps);
        }

        public void Set(IEnumerable<string> capabilities, string serverName)
        {
            this.ServerName = serverName;
            this.Load(capabilities);
        }

        /// <summary>
        /// Replaces both lists rather than merging them, so a second Set drops every capability
        /// from the first. ImapCapabilities is created last so that the object it is handed already
        /// holds the new extensions.
        /// </summary>
        void Load(IEnumerable<string> capabilities)
        {
            _responseCaps = new List<string>(capabilities);

            this.ImapExtensions = this._responseCaps.ConvertAll<ImapExtension>(new ImapExtensionFactory().Create);
            ImapCapabilitiesObject = new ImapCapabilities(this);
        }

        /// <summary>
        /// Tag of the reply that reported the capabilities last ("*" for the greeting).
        /// </summary>
        public string ReportedIn { get; set; }

        /// <summary>
        /// Uses string equality, which is ordinal, so a null tag matches only when ReportedIn is
        /// also null.
        /// </summary>
        public bool WasReportedIn(string tag)
        {
            return ReportedIn == tag;
        }

        public bool IsServer(string server)
        {
            return this.ServerName == server;
        }

        /// <summary>
        /// Returns the stored list, not a copy, so changes a caller makes show up in later calls.
        /// </summary>
        public List<string> GetRawCapabilities()
        {
            return _responseCaps;
        }

        public List<ImapExtension> GetExtensions()
        {
            return ImapExtensions;
        }

        /// <summary>
        /// FindLast picks the last matching extension when several of type T are present and yields
        /// null when there is none; the cast through object lets the generic conversion compile.
        /// </summary>
        public T GetExtension<T>() where T : ImapExtension
        {
            return (T)(object)ImapExtensions.FindLast(x => x is T);
        }

        /// <summary>
        /// Relies on List.Contains, so the match follows ImapExtension's own equality.
        /// </summary>
        public bool Supports(ImapExtension extension)
        {
            return ImapExtensions.Contains(extension);
        }

        public bool SupportsAuthentication(ImapAuthenticationMethod method)
        {
            return GetAuthenticationMethods().Contains(method);
        }

        /// <summary>
        /// Keeps the advertised order; the authentication and UTF-8 methods below project their own
        /// subtypes in the same way.
        /// </summary>
        public List<ThreadMethod> GetThreadMethods()
        {
            return ImapExtensions
                .FindAll(x => x is ImapThreadExtension)
                .ConvertAll(x => ((ImapThreadExtension)x).Method);
        }

		public List<ImapAuthenticationMethod> GetAuthenticationMethods()
		{
			return ImapExtensions
				.FindAll(x => x is ImapAuthExtension)
				.ConvertAll(x => ((ImapAuthExtension)x).Method);
		}

		public List<ImapUTF8Version> GetUtf8Versions()
		{
			return ImapExtensions
				.FindAll(x => x is ImapUTF8Extension)
				.ConvertAll(x => ((ImapUTF8Extension)x).Version);
		}

        public bool IsLoginDisabled()
        {
            return Supports(Limilabs.Client.IMAP.ImapExtension.LoginDisabled);
        }

        public bool SupportsSort()
        {
            return Supports(Limilabs.Client.IMAP.ImapExtension.Sort);
        }

        public bool SupportsUtf8()
        {
            return this.GetUtf8Versions().Contains(Limilabs.Client.IMAP.ImapUTF8Version.Accept) || this.GetUtf8Versions().Contains(Limilabs.Client.IMAP.ImapUTF8Version.Only);
        }

        public bool SupportsStartTls()
        {
            return Supports(Client.IMAP.ImapExtension.StartTLS);
        }

        public bool SupportsMove()
        {
            return Supports(Client.IMAP.ImapExtension.Move);
        }

        /// <summary>
        /// Returns true only when STARTTLS is advertised and the preferred method is None, NTLM or
        /// GssApi. For example, STARTTLS with NTLM as the only authentication method gives NTLM and
        /// so true; adding Plain makes Plain preferred and the answer false.
        /// </summary>
        public bool IsStartTlsNeeded()
        {
            if (Supports(Limilabs.Client.IMAP.ImapExtension.StartTLS))
            {
                ImapSslAuthType sslAuthType = GetPreferredAuthType();
                switch (sslAuthType)
                {
                    case ImapSslAuthType.None:
                    case ImapSslAuthType.NTLM:
                        return true;
                }
                return sslAuthType == ImapSslAuthType.GssApi;
            }
            return false;
        }

        /// <summary>
        /// Checks methods in a fixed order, not in the server's order: Login, Plain, DigestMD5,
        /// CramMD5, NTLM, GssApi, then None when none of these is listed. A server offering CramMD5
        /// and Plain therefore gets Plain.
        /// </summary>
        public ImapSslAuthType GetPreferredAuthType()
        {
            if (SupportsAuthentication(ImapAuthenticationMethod.Login))
            {
                return ImapSslAuthType.Login;
            }
            if (SupportsAuthentication(ImapAuthenticationMethod.Plain))
            {
                return ImapSslAuthType.Plain;
            }
            if (SupportsAuthentication(ImapAuthenticationMethod.DigestMD5))
            {
                return ImapSslAuthType.DigestMD5;
            }
            if (SupportsAuthentication(ImapAuthenticationMethod.CramMD5))
            {
                return ImapSslAuthType.CramMD5;
            }
            if (SupportsAuthentication(ImapAuthenticationMethod.NTLM))
            {
                return ImapSslAuthType.NTLM;
            }
            if (SupportsAuthentication(ImapAuthenticationMethod.GssApi))
            {
                return ImapSslAuthType.GssApi;
            }
            return ImapSslAuthType.None;
        }
    }
}
