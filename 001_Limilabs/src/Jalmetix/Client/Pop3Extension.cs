using Jalmetix.Mail;

namespace Jalmetix.Client
{
  /// <summary>
  /// Represents a POP3 server extension.
  /// </summary>
  public class Pop3Extension : BasicConstant
  {
    /// <summary>
    /// The constructor is internal, so only this library defines extensions.
    /// </summary>
    internal Pop3Extension(string name)
      : base(name)
    {

    }

    /// <summary>
    /// STLS (Start Transport Layer Security)
    /// </summary>
    /// <remarks>http://tools.ietf.org/html/rfc2595#section-4</remarks>
    public static Pop3Extension STLS = new Pop3Extension("STLS");

    /// <summary>
    /// UIDL (Unique-ID listing)
    /// </summary>
    /// <remarks>http://tools.ietf.org/html/rfc1939#section-7</remarks>
    public static Pop3Extension UIDL = new Pop3Extension("UIDL");

    /// <summary>
    /// TOP (Top lines of message)
    /// </summary>
    /// <remarks>http://tools.ietf.org/html/rfc1939#section-7</remarks>
    public static Pop3Extension Top = new Pop3Extension("TOP");

    /// <summary>
    /// LOGIN-DELAY
    /// </summary>
    /// <remarks>http://tools.ietf.org/html/rfc2449#section-6.1</remarks>
    public static Pop3Extension LoginDelay = new Pop3LoginDelayExtension();
    
    /// <summary>
    /// SASL
    /// </summary>
    /// <remarks>http://tools.ietf.org/html/rfc2449#section-6.4</remarks>
    public static Pop3Extension Sasl = new Pop3SaslExtension();

    /// <summary>
    /// USER
    /// </summary>
    /// <remarks>http://tools.ietf.org/html/rfc2449#section-6.2</remarks>
    public static Pop3Extension User = new Pop3Extension("USER");

    /// <summary>
    /// Extensions that carry an argument on their CAPA line override this to parse it. The default
    /// ignores the argument.
    /// </summary>
    internal virtual void Initialize(string value)
    {
    }
  }
}
