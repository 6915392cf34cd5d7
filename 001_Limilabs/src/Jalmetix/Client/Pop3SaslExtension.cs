/*
 * Holds the SASL mechanism names that a POP3 server announces, each stored as a new authentication
 * method object that Parse adds to the list.
 */
using System;
using System.Collections.Generic;
using Limilabs.Mail;

namespace Limilabs.Client.POP3
{
  /// <summary>
  /// SASL extension.
  /// </summary>
  /// <remarks>http://tools.ietf.org/html/rfc2449#section-6.4</remarks>
  public class Pop3SaslExtension : Pop3Extension
  {
    private List<Pop3AuthenticationMethod> _methods;

    internal Pop3SaslExtension()
      : base("SASL")
    {
      SetMethods(new List<Pop3AuthenticationMethod>());
    }

    /// <summary>
    /// SASL mechanisms supported by a server.
    /// </summary>
    public List<Pop3AuthenticationMethod> Methods
    {
      get { return _methods; }
    }

    private void SetMethods(List<Pop3AuthenticationMethod> list)
    {
      _methods = list;
    }

    /// <summary>
    /// Splits on single spaces and adds one method per token, so "PLAIN CRAM-MD5" adds two entries.
    /// The list is never cleared, so a second call adds to the entries from the first.
    /// </summary>
    internal override void Parse(string value)
    {
      foreach (string methodName in value.Split(' '))
      {
        Methods.Add(new Pop3AuthenticationMethod(methodName));
      }
    }
  }
}
