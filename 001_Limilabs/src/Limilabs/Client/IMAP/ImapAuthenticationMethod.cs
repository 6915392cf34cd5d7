using System;
using Limilabs.Mail;

namespace Limilabs.Client.IMAP;

/// <summary>
/// Represents IMAP authentication types.
/// </summary>
[Serializable]
public class ImapAuthenticationMethod : BasicConstant
{
    internal ImapAuthenticationMethod(string p) : base(p)
    {
    }

    /// <summary>
    /// Login authentication method. LOGIN command.
    /// </summary>
    public static ImapAuthenticationMethod Login = new ImapAuthenticationMethod("LOGIN");

    /// <summary>
    /// Login with plain password method. PLAIN command.
    /// </summary>
    public static ImapAuthenticationMethod Plain = new ImapAuthenticationMethod("PLAIN");

    /// <summary>
    /// CramMD5 password encryption.
    /// </summary>
    public static ImapAuthenticationMethod CramMD5 = new ImapAuthenticationMethod("CRAM-MD5");

    public static ImapAuthenticationMethod DigestMD5 = new ImapAuthenticationMethod("DIGEST-MD5");

    /// <summary>
    /// XOAUTH authentication method.
    /// </summary>
    public static ImapAuthenticationMethod XOAuth = new ImapAuthenticationMethod("XOAUTH");

    /// <summary>
    /// https://developers.google.com/gmail/acap/
    /// </summary>
    public static ImapAuthenticationMethod XOAuth2 = new ImapAuthenticationMethod("XOAUTH2");

    /// <summary>
    /// NTLM
    /// </summary>
    public static ImapAuthenticationMethod NTLM = new ImapAuthenticationMethod("NTLM");

    /// <summary>
    /// Kerberos via GSSAPI
    /// </summary>
    public static ImapAuthenticationMethod GssApi = new ImapAuthenticationMethod("GSSAPI");
}
