using System;
using Limilabs.Mail;

namespace Limilabs.Client.POP3
{
    /// <summary>
    /// Authentication method
    /// </summary>
    [Serializable]
    public class Pop3AuthenticationMethod : BasicConstant
    {
        internal Pop3AuthenticationMethod(string value)
            : base(value) {}

        /// <summary>
        /// Uses clear text username and password
        /// </summary>
        public static Pop3AuthenticationMethod UserPass = new Pop3AuthenticationMethod("USER/PASS");

        /// <summary>
        /// Authenticates using SASL PLAIN authentication
        /// </summary>
        public static Pop3AuthenticationMethod Plain = new Pop3AuthenticationMethod("PLAIN");

        /// <summary>
        /// Authenticates using SASL CRAM-MD5 protocol. Makes use of hash function.
        /// </summary>
        public static Pop3AuthenticationMethod CramMD5 = new Pop3AuthenticationMethod("CRAM-MD5");

        /// <summary>
        /// Authenticates using SASL DIGEST-MD5 protocol. Makes use of hash function.
        /// </summary>
        public static Pop3AuthenticationMethod DigestMD5 = new Pop3AuthenticationMethod("DIGEST-MD5");

        /// <summary>
        /// Authenticates using SASL protocol NTLM
        /// </summary>
        public static Pop3AuthenticationMethod NTLM = new Pop3AuthenticationMethod("NTLM");

        /// <summary>
        /// Authenticates using SASL protocol GSSAPI
        /// </summary>
        public static Pop3AuthenticationMethod GssApi = new Pop3AuthenticationMethod("GSSAPI");

        /// <summary>
        /// Authenticates with APOP Pop3 extension
        /// </summary>
        public static Pop3AuthenticationMethod APOP = new Pop3AuthenticationMethod("APOP");

        ///<summary>
        /// Authenticates with OAUTH Pop3 extension
        /// </summary>
        public static Pop3AuthenticationMethod XOAuth2 = new Pop3AuthenticationMethod("XOAUTH2");
    }
}
