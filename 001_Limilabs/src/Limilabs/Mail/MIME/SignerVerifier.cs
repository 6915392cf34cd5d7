/*
 * Checks a CMS signature and whether its signer certificates match given e-mail addresses. The
 * SignedCms is created lazily from a factory on first use. It is not serialized, so after
 * deserialization it is rebuilt on demand. CheckSigner walks the signers and skips those without a
 * certificate. It throws at once on a certificate not usable for e-mail protection, and returns on
 * the first certificate whose e-mail name, or DNS name matched to the address's domain, fits. If
 * none fits, it throws a SignatureException listing the names it tried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Limilabs.Mail.Headers;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace Limilabs.Mail.MIME
{
    [System.Serializable]
    [___0__(458)]
    internal class SignerVerifier
    {
        private readonly Func<SignedCms> _cmsFactory;

        [NonSerialized]
        private SignedCms _cms;

        public SignedCms Cms
        {
            get { return _cms ?? (_cms = _cmsFactory()); }
        }

        public SignerVerifier(Func<SignedCms> cms_factory)
        {
            this._cmsFactory = cms_factory;
        }

        public void CheckSigners(SignatureValidationConfiguration configuration, List<string> emails)
        {
            foreach (string email in emails)
            {
                CheckSigner(configuration, email);
            }
        }

        public void CheckSigner(SignatureValidationConfiguration configuration, string email)
        {
            // With SkipSignerCheck set, no certificate is examined and nothing throws.
            if (configuration.SkipSignerCheck)
                return;

            List<string> errors = new List<string>();
            var mailBox = MailBox.CreateWithoutValidation(email);
            foreach (SignerInfo info in this.Cms.SignerInfos)
            {
                X509Certificate2 x509 = info.Certificate;
                if (x509 == null)
                    continue;

                if (!this.IsValidForEmailProtection(x509))
                {
                    throw new SignatureException(email + ____00._0(""));
                }

                string certificateEmail = x509.GetNameInfo(X509NameType.EmailName, false);
                // A certificate without an e-mail name falls back to its DNS name, compared with
                // the address's domain part. If that fails, the empty e-mail name is still added
                // to the list and compared below.
                if (String.IsNullOrEmpty(certificateEmail))
                {
                    string dns =  x509.GetNameInfo(X509NameType.DnsName, false);

                    errors.Add(dns);
                    if (this.MatchesDomain(dns, mailBox))
                        return;
                }

                errors.Add(certificateEmail);
                if (MailBox.EqualAddresses(MailBox.CreateWithoutValidation(certificateEmail), mailBox, configuration.AddressComparisionMode))
                {
                    return;
                }
            }

            throw new SignatureException(email + ____00._0("") + String.Join(____00._0(""), errors.ToArray()) + ____00._0(""));
        }

        private Boolean IsValidForEmailProtection(X509Certificate2 certificate)
        {
            X509EnhancedKeyUsageExtension extension = null;
            foreach (X509Extension ext in certificate.Extensions)
            {
                extension = ext as X509EnhancedKeyUsageExtension;
                if (extension != null)
                    break;
            }

            // With no enhanced key usage extension the certificate is unrestricted and counts as
            // valid. Only the first such extension found is examined.
            if (extension == null)
            {
                // Certificate is valid for any purpose.
                return true;
            }

            foreach (var oid in extension.EnhancedKeyUsages)
            {
                if (oid.Value == ___0__0___.__0__0.__00_)
                {
                    return true;
                }
            }

            return false;
        }

        private Boolean MatchesDomain(String dns, MailBox mailBox)
        {
            return __0__00___._0(dns, mailBox.DomainPart);
        }

        public void CheckSignature(SignatureValidationConfiguration configuration)
        {
            this.Cms.CheckSignature(configuration.VerifySignatureOnly);
        }
    }
}
