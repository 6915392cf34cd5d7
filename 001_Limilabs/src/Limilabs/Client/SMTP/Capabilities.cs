/*
 * Parses the extension lines an SMTP server advertises into SmtpExtension objects and answers
 * questions about them: which extensions are present, which AUTH methods are offered and which
 * login approach to take. Parse replaces _lines and _extensions together, and every query reads
 * _extensions, so answers reflect the most recent Parse call. The AUTH entry feeds
 * GetPrefferedAuthenticationMethod, and that choice drives both CanUse_StartTLS and GetBest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Limilabs.Mail;

namespace Limilabs.Client.SMTP
{
    internal class Capabilities
    {
        /// <summary>
        /// Holds one entry per line, in the same order as _lines. SIZE and AUTH lines become their
        /// own subclasses.
        /// </summary>
        List<SmtpExtension> _extensions;
        List<string> _lines;

        /// <summary>
        /// Starts with no lines, so every query sees an empty extension list and no AUTH entry.
        /// </summary>
        public Capabilities() : this(new string[0])
        {

        }

        public Capabilities(IEnumerable<string> lines)
        {
            Parse(lines);
        }

        public void Parse(IEnumerable<string> lines)
        {
            // Copies the input, so later changes to the caller's sequence don't alter the stored
            // lines. Both lists are replaced, not appended to.
            _lines = new List<string>(lines);
            _extensions = _lines.ConvertAll<SmtpExtension>(GetExtension);
        }

        public List<string> Lines()
        {
            return _lines;
        }
        public List<SmtpExtension> SmtpExtensions()
        {
            return _extensions;
        }

        public T GetExtension<T>() where T : SmtpExtension
        {
            // FindLast means a repeated extension resolves to its last occurrence. Returns null
            // when no entry is of type T.
            return (T)_extensions.FindLast(x => x is T);
        }

        public List<SmtpAuthenticationMethod> AuthenticationMethods()
        {
            SmtpAuthExtension auth = GetAuthExtension();
            if (!Equals(auth, null))
                return auth.Methods;

            // Returns a fresh empty list when no AUTH line was seen, so callers can iterate
            // without a null check.
            return new List<SmtpAuthenticationMethod>();
        }

        SmtpAuthExtension GetAuthExtension()
        {
            return (SmtpAuthExtension)GetExtension<SmtpAuthExtension>();
        }

        SmtpExtension GetExtension(string line)
        {
            // Splits only at the first space: "SIZE 35882577" gives token "SIZE" and arguments
            // "35882577", while "PIPELINING" has no arguments and passes null to Parse.
            string[] splitted = line.Split(new[] { ' ' }, 2);
            string token = splitted[0];
            string arguments = splitted.Length == 2 ? splitted[1] : null;

            SmtpExtension extension = CreateExtension(token);
            extension.Parse(arguments);
            
            return extension;
        }

        SmtpExtension CreateExtension(string token)
        {
            // Token matching ignores case, so "auth" still yields an SmtpAuthExtension. Any other
            // token becomes a plain SmtpExtension carrying that name.
            if (string.Equals(token, "SIZE", StringComparison.InvariantCultureIgnoreCase))
                return new SmtpSizeExtension();

            if (string.Equals(token, "AUTH", StringComparison.InvariantCultureIgnoreCase))
                return new SmtpAuthExtension();
           
            return new SmtpExtension(token);
        }

        public bool Supports(SmtpExtension ext)
        {
            // Uses List.Contains, so the result depends on how SmtpExtension instances compare for
            // equality against constants such as SmtpExtension.StartTLS.
            return _extensions.Contains(ext);
        }

        public bool CanUse_StartTLS()
        {
            if (!Supports(SmtpExtension.StartTLS))
                return false;

            PreferredAuthenticationMethod auth = GetPrefferedAuthenticationMethod();

            // Returns true only when STARTTLS is advertised and the preferred AUTH choice is none
            // of Login, Plain, DigestMD5 or CramMD5. For example, STARTTLS with AUTH NTLM gives
            // true, and STARTTLS with AUTH PLAIN gives false.
            return
                auth == PreferredAuthenticationMethod.NotSupported ||
                auth == PreferredAuthenticationMethod.Unknown ||
                auth == PreferredAuthenticationMethod.None ||
                auth == PreferredAuthenticationMethod.NTLM ||
                auth == PreferredAuthenticationMethod.GssApi;
        }

        public PreferredAuthenticationMethod GetPrefferedAuthenticationMethod()
        {
            SmtpAuthExtension auth = GetAuthExtension();
            // A missing AUTH line gives None. This differs from Unknown, which means an AUTH line
            // whose parsed method list is empty.
            if (Equals(auth, null))
                return PreferredAuthenticationMethod.None;

            if (auth.Methods.Count == 0)
                return PreferredAuthenticationMethod.Unknown;

            //Choose safe login method.
            if (auth.Supports(SmtpAuthenticationMethod.Login))
                return PreferredAuthenticationMethod.Login;

            // Checks run in a fixed priority, so "AUTH CRAM-MD5 PLAIN" yields Plain because Plain
            // is tested before CramMD5, and Login wins whenever it is offered.
            if (auth.Supports(SmtpAuthenticationMethod.Plain))
                return PreferredAuthenticationMethod.Plain;

            if (auth.Supports(SmtpAuthenticationMethod.DigestMD5))
                return PreferredAuthenticationMethod.DigestMD5;

            if (auth.Supports(SmtpAuthenticationMethod.CramMD5))
                return PreferredAuthenticationMethod.CramMD5;

            if (auth.Supports(SmtpAuthenticationMethod.NTLM))
                return PreferredAuthenticationMethod.NTLM;

            if (auth.Supports(SmtpAuthenticationMethod.GssApi))
                return PreferredAuthenticationMethod.GssApi;

            //unencrypted methods -> require explicit choice to work
            //None
            //XOAuth  - OBSOLETE
            //XOAuth2 - server requires username and access token as initial-response argument
            return PreferredAuthenticationMethod.NotSupported;
        }

        /// <summary>
        /// The login Smtp.UseBestLogin takes: the preferred AUTH method, or, where none fits, an
        /// upgrade to TLS first (followed by AUTH LOGIN, or by no login when the server has no AUTH).
        /// </summary>
        public SmtpBestAuthenticationMethod GetBest()
        {
            // The names shift here: a preferred Login maps to SmtpBestAuthenticationMethod.Plain,
            // and a preferred Plain maps to AuthPlain. NTLM, GssApi and NotSupported all fall to
            // the default TrySsl.
            switch (GetPrefferedAuthenticationMethod())
            {
                case PreferredAuthenticationMethod.Login:
                    return SmtpBestAuthenticationMethod.Plain;
                case PreferredAuthenticationMethod.Plain:
                    return SmtpBestAuthenticationMethod.AuthPlain;
                case PreferredAuthenticationMethod.DigestMD5:
                    return SmtpBestAuthenticationMethod.DigestMD5;
                case PreferredAuthenticationMethod.CramMD5:
                    return SmtpBestAuthenticationMethod.CramMD5;
                case PreferredAuthenticationMethod.None:
                    return SmtpBestAuthenticationMethod.TryStartTLSP;
                case PreferredAuthenticationMethod.Unknown:
                    return SmtpBestAuthenticationMethod.TryStartTLS;
                default:
                    return SmtpBestAuthenticationMethod.TrySsl;
            }
        }

        public bool CanUseAUTH()
        {
            // True when an entry equal to SmtpExtension.Auth is present, whether or not it lists
            // any methods.
            return Supports(SmtpExtension.Auth);
        }
    }
}
