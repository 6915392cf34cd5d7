using Jalmetix.Mail;

namespace Jalmetix.Client
{
  /// <summary>
  /// Represents a POP3 authentication method.
  /// </summary>
  /// <remarks>http://www.iana.org/assignments/sasl-mechanisms</remarks>
  public class Pop3AuthenticationMethod : BasicConstant
  {
    /// <summary>
    /// USER and PASS commands.
    /// </summary>
    /// <remarks>http://tools.ietf.org/html/rfc1939#section-7</remarks>
    public static Pop3AuthenticationMethod UserPass = new Pop3AuthenticationMethod("USER");
    /// <summary>
    /// SASL PLAIN authentication method.
    /// </summary>
    /// <remarks>http://tools.ietf.org/html/rfc4616</remarks>
    public static Pop3AuthenticationMethod Plain = new Pop3AuthenticationMethod("PLAIN");
    /// <summary>
    /// SASL CRAM-MD5 authentication method.
    /// </summary>
    /// <remarks>http://tools.ietf.org/html/rfc2195</remarks>
    public static Pop3AuthenticationMethod CramMD5 = new Pop3AuthenticationMethod("CRAM-MD5");
    /// <summary>
    /// SASL DIGEST-MD5 authentication method.
    /// </summary>
    /// <remarks>http://tools.ietf.org/html/rfc2831</remarks>
    public static Pop3AuthenticationMethod DigestMD5 = new Pop3AuthenticationMethod("DIGEST-MD5");
    /// <summary>
    /// SASL NTLM/MSN authentication method.
    /// </summary>
    public static Pop3AuthenticationMethod NTLM = new Pop3AuthenticationMethod("NTLM");
    /// <summary>
    /// APOP authentication method.
    /// </summary>
    public static Pop3AuthenticationMethod APOP = new Pop3AuthenticationMethod("APOP");

    /// <summary>
    /// The constructor is internal, so outside code can only use the predefined instances. The SASL
    /// extension creates further instances from server-supplied names.
    /// </summary>
    internal Pop3AuthenticationMethod(string name) : base(name)
    {
    }
  }
}
