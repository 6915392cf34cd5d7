using System;

namespace Limilabs.Mail.DKIM
{
    ///<summary>
    ///  
    /// https://tools.ietf.org/html/rfc5863#section-3.1.3
    /// https://tools.ietf.org/html/rfc6376#section-3.4
    ///
    /// 3.4.  Canonicalizations
    ///
    ///  Canonicalization is the process by which header fields and the body
    ///  are prepared for presentation to the signing or verifying algorithm.
    ///  This preparation step is intended to ensure that both the signer and
    ///  verifier can operate on the same data despite intermediate processing
    ///  in the MTA (Mail Transfer Agent) or MDA (Mail Delivery Agent) that may cause some
    ///  inconsequential changes.  Canonicalization only affects message
    ///  header fields and message body content.
    ///
    ///  DKIM currently defines two basic canonicalization algorithms, both
    ///  based on the notion of not allowing "significant" modifications to
    ///  occur to the message.  What exactly consists of a significant
    ///  modification is defined by the canonicalization algorithm.
    ///
    ///  The canonicalization algorithm is selected by the Signer along with
    ///  the rest of the signing options such as which header fields to sign
    ///  and whether or not to include a signature timestamp.  When there is
    ///  an intermediary the Signer needs to work closely with them to ensure
    ///  that options such as canonicalization and header fields to be signed
    ///  are acceptable.
    ///
    ///  DKIM separately canonicalizes the header and body of a message.  The
    ///  canonicalized versions of the header and body are then combined in a
    ///  defined way and fed to the signing algorithm.
    ///
    ///</summary>
    [Serializable]
    public class CanonicalizationType : BasicConstant
    {
        internal CanonicalizationType(string value) : base(value)
        {
        }

        public static CanonicalizationType Simple = new CanonicalizationType("simple");
        public static CanonicalizationType Relaxed = new CanonicalizationType("relaxed");
        public static CanonicalizationType Nowsp = new CanonicalizationType("nowsp");

    }
}
