using System;
using Limilabs.Mail;

namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// Represents one of the AUTH extension method supported by the SMTP server.
    /// </summary>
    [Serializable]
    public class SmtpAuthenticationMethod : BasicConstant
    {
        internal SmtpAuthenticationMethod(string name) : base(name)
        {
        }

        /// <summary>
        /// Unencrypted username and password.
        /// </summary>
        public static SmtpAuthenticationMethod Login = new SmtpAuthenticationMethod("LOGIN");
        /// <summary>
        /// Concatenates and encodes username with password.
        /// </summary>
        public static SmtpAuthenticationMethod Plain = new SmtpAuthenticationMethod("PLAIN");
        /// <summary>
        /// Encrypts plain CRAM and sends as username.
        /// </summary>
        public static SmtpAuthenticationMethod CramMD5 = new SmtpAuthenticationMethod("CRAM-MD5");
        /// <summary>
        /// Encrypts challenge in DIGEST-MD5 and returns encrypted.
        /// </summary>
        public static SmtpAuthenticationMethod DigestMD5 = new SmtpAuthenticationMethod("DIGEST-MD5");
        /// <summary>
        /// Google OAuth. The OAuth (v1.0) is not compliant with SASL standard. (OBSOLETE)
        /// </summary>
        public static SmtpAuthenticationMethod XOAuth = new SmtpAuthenticationMethod("XOAUTH");
        /// <summary>
        /// OAuth 2.0 access token authentication.
        /// </summary>
        public static SmtpAuthenticationMethod XOAuth2 = new SmtpAuthenticationMethod("XOAUTH2");
        /// <summary>
        /// NT LAN Manager (.NET required)
        /// </summary>
        public static SmtpAuthenticationMethod NTLM = new SmtpAuthenticationMethod("NTLM");
        /// <summary>
        /// Simple and Protected GSSAPI Negotiation Mechanism. (.NET required)
        /// </summary>
        public static SmtpAuthenticationMethod GssApi = new SmtpAuthenticationMethod("GSSAPI");
    }
}
