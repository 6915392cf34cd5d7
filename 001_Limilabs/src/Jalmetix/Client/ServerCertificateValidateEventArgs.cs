using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace Limilabs.Client
{
  /// <summary>
  /// The event argumens for server certificate validation.
  /// </summary>
  /// <remarks>http://msdn2.microsoft.com/en-us/library/8zd4902t(VS.80).aspx</remarks>
  public class ServerCertificateValidateEventArgs : EventArgs
  {
    private X509Certificate _certificate;
    private X509Chain _chain;
    private SslPolicyErrors _sslPolicyErrors;
    private bool _isValid;

    /// <summary>
    /// The values come from the certificate validation callback. IsValid starts false until a
    /// handler sets it.
    /// </summary>
    internal ServerCertificateValidateEventArgs(X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
      SetCertificate(certificate);
      SetChain(chain);
      SetSslPolicyErrors(sslPolicyErrors);
    }

    /// <summary>
    /// The authentication certificate used for securing the TCP-IP connection.
    /// </summary>
    public X509Certificate Certificate
    {
      get { return _certificate; }
    }

    private void SetCertificate(X509Certificate certificate)
    {
      _certificate = certificate;
    }

    /// <summary>
    /// The chain of <see cref="X509Certificate">X509Certificates</see> that encapsulates certificates from 
    /// the Certificate Authority to the server. This object provides a detailed list of 
    /// the certificates, their status, and revocation information.
    /// </summary>
    public X509Chain Chain
    {
      get { return _chain; }
    }

    private void SetChain(X509Chain chain)
    {
      _chain = chain;
    }

    /// <summary>
    /// Value indicating errors on certificate validation.
    /// </summary>
    public SslPolicyErrors SslPolicyErrors
    {
      get { return _sslPolicyErrors; }
    }

    private void SetSslPolicyErrors(SslPolicyErrors sslPolicyErrors)
    {
      _sslPolicyErrors = sslPolicyErrors;
    }

    /// <summary>
    /// Value indicating whether the server certificate is valid.
    /// </summary>
    public bool IsValid
    {
      get { return _isValid; }
      // Event handlers set this to decide whether the server certificate is accepted.
      set { _isValid = value; }
    }
  }
}
