/*
 * Keeps the capability lines a POP3 server reported, as raw strings and as parsed extensions in
 * the same order, and derives authentication choices from them. GetAuthenticationMethods builds
 * the offered methods, PrepareAuthentication picks one by fixed priority, and ExpectsUserAction
 * and GetBest translate that pick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Limilabs.Mail;

namespace Limilabs.Client.POP3
{
    class Pop3Extensions
    {
        /// <summary>
        /// Read only by PrepareAuthentication; it starts false here, so APOP can be chosen until a
        /// caller sets it.
        /// </summary>
        bool _disableApop;
        /// <summary>
        /// Set from outside; it alone decides whether APOP appears among the offered methods,
        /// whatever DisableApop holds.
        /// </summary>
        bool _apopAvailable;
        List<Pop3Extension> _extensions;
        List<string> _extensionNames;

        public bool DisableApop
        {
            get { return _disableApop; }
            set { _disableApop = value; }
        }

        public bool ApopAvailable
        {
            get { return _apopAvailable; }
            set { _apopAvailable = value; }
        }

        public Pop3Extensions() : this(new string[] { }) {}

        public Pop3Extensions(IEnumerable<string> extensions)
        {
            Fill(extensions);
        }

        public void Fill(IEnumerable<string> extensions)
        {
            // Fill replaces both lists together, so each name and its parsed extension stay at the
            // same index.
            _extensionNames = new List<string>( extensions );

            var service = new Pop3ExtensionService();
            _extensions = _extensionNames.ConvertAll( arg => service.Parse( arg ) );
        }

        public List<string> ToList()
        {
            // Returns the internal list itself, so a caller's changes to it show up here too.
            return _extensionNames;
        }

        public List<Pop3Extension> ToParsedList()
        {
            return _extensions;
        }

        public List<Pop3AuthenticationMethod> GetAuthenticationMethods()
        {
            var methods = new List<Pop3AuthenticationMethod>();

            if ( Contain( Pop3Extension.User ) )
                methods.Add( Pop3AuthenticationMethod.UserPass );

            if ( ApopAvailable )
                methods.Add( Pop3AuthenticationMethod.APOP );

            // Takes the first parsed entry equal to the Sasl constant and appends its methods
            // after USER/PASS and APOP.
            var sasl = (Pop3SaslExtension)_extensions.Find( x => x == Pop3Extension.Sasl );

            if (sasl != null)
                methods.AddRange( sasl.Methods );

            return methods;
        }

        public bool Contain(Pop3Extension extension)
        {
            return _extensions.Contains( extension );
        }

        public bool Contain(Pop3AuthenticationMethod method)
        {
            // Rebuilds the whole method list on each call, so every check in PrepareAuthentication
            // recomputes it.
            return GetAuthenticationMethods().Contains( method );
        }

        public bool ExpectsUserAction()
        {
            // Without STLS on offer the answer is false whatever method would be chosen.
            if ( Contain( Pop3Extension.STLS ) )
            {
                var ap = PrepareAuthentication();

                // Auto, APOP, NTLM and GSSAPI give true; USER/PASS, PLAIN, DIGEST-MD5 and CRAM-MD5
                // fall through to false.
                switch (ap)
                {
                    case AuthenticationMethod.Auto:
                        return true;
                    case AuthenticationMethod.APOP:
                        return true;
                    case AuthenticationMethod.NTLM:
                        return true;
                    case AuthenticationMethod.GSSAPI:
                        return true;
                }
                return false;
            }

            return false;
        }

        public AuthenticationMethod PrepareAuthentication()
        {
            // Priority runs USER/PASS, PLAIN, DIGEST-MD5, CRAM-MD5, APOP, NTLM, GSSAPI, then Auto;
            // a server offering USER/PASS and CRAM-MD5 yields UserPass, one offering only NTLM and
            // GSSAPI yields NTLM.
            if (Contain( Pop3AuthenticationMethod.UserPass ))
                return AuthenticationMethod.UserPass;

            if (Contain( Pop3AuthenticationMethod.Plain ))
                return AuthenticationMethod.Plain;

            if (Contain( Pop3AuthenticationMethod.DigestMD5 ))
                return AuthenticationMethod.DigestMD5;

            if (Contain( Pop3AuthenticationMethod.CramMD5 ))
                return AuthenticationMethod.CramMD5;

            // While DisableApop is true APOP is passed over, letting NTLM or GSSAPI win instead.
            if (Contain( Pop3AuthenticationMethod.APOP )
                && DisableApop == false)
            {
                return AuthenticationMethod.APOP;
            }

            if (Contain( Pop3AuthenticationMethod.NTLM ))
                return AuthenticationMethod.NTLM;

            if (Contain( Pop3AuthenticationMethod.GssApi ))
                return AuthenticationMethod.GSSAPI;

            return AuthenticationMethod.Auto;
        }

        /// <summary>
        /// The login Pop3.UseBestLogin takes: the prepared SASL method or APOP, else USER/PASS,
        /// after an upgrade with STLS where the server offers it.
        /// </summary>
        public BestAuthenticationMethod GetBest()
        {
            // UserPass, NTLM, GSSAPI and Auto have no case of their own and all map to TrySSL.
            switch (PrepareAuthentication())
            {
                case AuthenticationMethod.Plain:
                    return BestAuthenticationMethod.Plain;
                case AuthenticationMethod.DigestMD5:
                    return BestAuthenticationMethod.DigestMD5;
                case AuthenticationMethod.CramMD5:
                    return BestAuthenticationMethod.CramMD5;
                case AuthenticationMethod.APOP:
                    return BestAuthenticationMethod.Apop;
                default:
                    return BestAuthenticationMethod.TrySSL;
            }
        }
    }
}
