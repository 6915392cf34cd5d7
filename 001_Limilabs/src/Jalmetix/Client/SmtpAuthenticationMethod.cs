using Jalmetix.Mail;

namespace Jalmetix.Client
{
  // http://www.iana.org/assignments/sasl-mechanisms
  public class SmtpAuthenticationMethod : BasicConstant
  {
    /// <summary>
    /// AUTH LOGIN
    /// </summary>
    public static SmtpAuthenticationMethod Login = new SmtpAuthenticationMethod("LOGIN");
    /// <summary>
    /// AUTH PLAIN
    /// </summary>
    public static SmtpAuthenticationMethod Plain = new SmtpAuthenticationMethod("PLAIN");
    /// <summary>
    /// AUTH CRAM-MD5
    /// </summary>
    public static SmtpAuthenticationMethod CramMD5 = new SmtpAuthenticationMethod("CRAM-MD5");
    /// <summary>
    /// AUTH DIGEST-MD5
    /// </summary>
    public static SmtpAuthenticationMethod DigestMD5 = new SmtpAuthenticationMethod("DIGEST-MD5");
    /// <summary>
    /// AUTH XOAUTH
    /// </summary>
    public static SmtpAuthenticationMethod XOAuth = new SmtpAuthenticationMethod("XOAUTH");
    /// <summary>
    /// AUTH NTLM
    /// </summary>
    public static SmtpAuthenticationMethod NTLM = new SmtpAuthenticationMethod("NTLM");

    /// <summary>
    /// The constructor is internal, so only the predefined mechanisms here can be created by
    /// outside code.
    /// </summary>
    internal SmtpAuthenticationMethod(string name) : base(name)
    {
    }
  }
}
