/*
 * Checks the mail library's S/MIME output with a test certificate from the Data folder. An
 * encrypted message must decrypt with the same certificate, both in the library and through the
 * openssl command line. A signed message must carry two signed attributes that name the signer.
 * Run starts openssl and fails the test on a non-zero exit, showing its error output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Limilabs.Mail;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;
using Xunit;

namespace Tests
{
    public class SmimeTests
    {
        private static readonly string CertificateFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "smime.pfx");
        private static readonly X509Certificate2 Certificate = new X509Certificate2(CertificateFile, "test", X509KeyStorageFlags.Exportable);

        private static MailBuilder CreateBuilder()
        {
            var builder = new MailBuilder();
            builder.From.Add(new MailBox("alice@example.test", "Alice"));
            builder.To.Add(new MailBox("bob@example.test", "Bob"));
            builder.Subject = "Secret";
            builder.Text = "Hello, protected world.";
            return builder;
        }

        [Fact]
        public void EncryptedMessageIsReadBackWithTheCertificate()
        {
            MailBuilder builder = CreateBuilder();
            builder.EncryptWith(Certificate);
            string eml = builder.Create().RenderEml();

            var reader = new MailBuilder();
            // The reader needs the certificate with its private key to open the envelope.
            reader.SMIMEConfiguration.Certificates.Add(Certificate);
            IMail mail = reader.CreateFromEml(eml);

            Assert.Contains("application/pkcs7-mime", eml);
            // The plain text must not appear in the rendered message, only inside the encrypted
            // part.
            Assert.DoesNotContain("Hello", eml);
            Assert.Equal("Hello, protected world.", mail.Text.Trim());
        }

        [Fact]
        public void EnvelopeHoldsTheMessageItselfForOtherPrograms()
        {
            MailBuilder builder = CreateBuilder();
            builder.EncryptWith(Certificate);
            string eml = Path.GetTempFileName();
            string key = Path.GetTempFileName();
            try
            {
                File.WriteAllText(eml, builder.Create().RenderEml());
                // The first call writes the certificate and the unencrypted key to a temporary PEM
                // file, which the second call passes as -inkey.
                Run("openssl", "pkcs12 -in \"" + CertificateFile + "\" -passin pass:test -nodes -out \"" + key + "\"");
                string content = Run("openssl", "smime -decrypt -in \"" + eml + "\" -inkey \"" + key + "\"");

                // The decrypted content must start with MIME headers, so other programs get a
                // complete entity rather than bare text.
                Assert.StartsWith("Content-", content);
                Assert.Contains("Hello, protected world.", content);
            }
            finally
            {
                // The key file holds the private key unencrypted, so both temporary files are
                // deleted even when an assertion fails.
                File.Delete(eml);
                File.Delete(key);
            }
        }

        private static string Run(string program, string arguments)
        {
            var start = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, error);
                return output;
            }
        }

        [Fact]
        public void SignatureNamesTheSignersCertificateForEncryptedReplies()
        {
            MailBuilder builder = CreateBuilder();
            builder.SignWith(Certificate);
            // The signed root is multipart, and its second part holds the CMS signature decoded
            // below.
            var signed = (MimeSigned)builder.Create().Document.Root;

            var cms = new SignedCms();
            cms.Decode(((MimeData)signed.Parts[1]).Data);
            byte[] preference = null, microsoft = null;
            // Only the first signer's attributes are searched, and either value stays null if its
            // attribute is absent.
            foreach (CryptographicAttributeObject attribute in cms.SignerInfos[0].SignedAttributes)
            {
                if (attribute.Oid.Value == "1.2.840.113549.1.9.16.2.11")
                    preference = attribute.Values[0].RawData;
                if (attribute.Oid.Value == "1.3.6.1.4.1.311.16.4")
                    microsoft = attribute.Values[0].RawData;
            }

            // RFC 5751's choice [0] IMPLICIT IssuerAndSerialNumber; Microsoft's plain IssuerAndSerialNumber.
            Assert.Equal(0xA0, preference[0]);
            Assert.Equal(0x30, microsoft[0]);
            // The issuer name is expected two bytes in, past the SEQUENCE tag and a single length
            // byte.
            byte[] issuer = Certificate.IssuerName.RawData;
            Assert.Equal(issuer, new ArraySegment<byte>(microsoft, 2, issuer.Length));
            // Apart from the first tag byte, both encodings must match byte for byte, length and
            // body alike.
            Assert.Equal(new ArraySegment<byte>(microsoft, 1, microsoft.Length - 1), new ArraySegment<byte>(preference, 1, preference.Length - 1));
        }
    }
}
