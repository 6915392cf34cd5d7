using System;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME;

/// <summary>
/// The signature part (application/pgp-signature) of a PGP/MIME signed message (RFC 3156).
/// </summary>
[Serializable]
public class PGPSignature : MimeData
{
    internal PGPSignature(HeaderCollection headers)
        : base(headers)
    {
    }
}
