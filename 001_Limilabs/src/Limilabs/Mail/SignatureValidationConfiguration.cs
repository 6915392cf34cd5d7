using System.Reflection;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail
{
    /// <summary>
    /// Instructs how to verify the signature.
    /// </summary>
    [Obfuscation(Feature = "Apply to member * when property: renaming", Exclude = true)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SignatureValidationConfiguration
    {
        /// <summary>
        /// No constructor assigns these fields, so both flags start false.
        /// </summary>
        bool verifySignatureOnly;
        bool skipSignerCheck;
        /// <summary>
        /// Starts at the zero value of AddressComparisionMode. The setter accepts any value,
        /// including numbers that match no defined member.
        /// </summary>
        AddressComparisionMode addressComparisionMode;

        /// <summary>
        /// Verifies S/MIME signature only - without verifying the certificate.
        /// Default: false.
        /// </summary>
        public bool VerifySignatureOnly
        {
            get { return verifySignatureOnly; }
            // Setters store values without checks or side effects.
            set { verifySignatureOnly = value; }
        }

        /// <summary>
        /// Doesn't verify the identity of the signer - simply skips certificate check
        /// for From header.
        /// Default: false.
        /// </summary>
        public bool SkipSignerCheck
        {
            // Kept independent of VerifySignatureOnly, and this class rejects no combination of
            // the two flags.
            get { return skipSignerCheck; }
            set { skipSignerCheck = value; }
        }

        /// <summary>
        /// Type of comparision for From address and digital certificate in signature.
        /// Default: AddressOnly.
        /// </summary>
        public AddressComparisionMode AddressComparisionMode
        {
            get { return addressComparisionMode; }
            set { addressComparisionMode = value; }
        }
    }
}
