/*
 * Turns PEM text into .NET certificate and RSA key objects. Every reader goes through
 * DecodePemSection, which cuts out the text between the header and footer built for a title and
 * base64-decodes it. The bytes then go to X509Certificate2 or to the public or private key
 * converters. For an encrypted "RSA PRIVATE KEY" section, DecryptPemSection reads its header
 * fields, derives a Triple DES key from the password and IV, and decrypts the body before
 * conversion. The File variants only read the whole file as text and delegate.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Jalmetix.Mail;

namespace Jalmetix.Cryptography
{
    /// <summary>
    /// Pem file reader
    /// </summary>
    public class PemReader
    {
        #region private methods

        /// <summary>
        /// Formats Defaults.pemHeader and pemFooter with the title and returns the trimmed text
        /// between them. For example, a header at index 0 of length 27 and a footer at index 100
        /// give characters 27 to 99. ThrowHelper reports a missing header or footer, and only the
        /// first occurrence of each is used.
        /// </summary>
        internal string TrimCertificateDecoration(string beforeTrimming, string title)
        {
            var pemStart = string.Format(Defaults.pemHeader, title);
            var pemEnd = string.Format(Defaults.pemFooter, title);

            var start = beforeTrimming.IndexOf(pemStart);
            var end = beforeTrimming.IndexOf(pemEnd);

            if (start == -1)
            {
                ThrowHelper.Throw(Messages.BeginHeaderNotFound, pemStart);
            }

            if (end == -1)
            {
                ThrowHelper.Throw(Messages.EndNotFound, pemEnd);
            }

            start = start + pemStart.Length;
            return beforeTrimming.Substring(start, end - start).Trim();
        }

        internal byte[] DecodePemSection(string content, string pemTitle)
        {
            var encoded = TrimCertificateDecoration(content, pemTitle);
            // Convert.FromBase64String skips line breaks and spaces inside the section, but any
            // other non-base64 text, such as encryption header lines, makes it throw
            // FormatException.
            return Convert.FromBase64String(encoded);
        }

        internal bool ContainsHeader(string pem, string title)
        {
            var pemStart = string.Format(Defaults.pemHeader, title);
            var pemEnd = string.Format(Defaults.pemFooter, title);

            // Both header and footer must be present for a match.
            return pem.Contains(pemStart) && pem.Contains(pemEnd);
        }

        #endregion
        #region ReadCertificate()

        public X509Certificate2 ReadCertificateFromFile(string filename)
        {
            return ReadCertificate(File.ReadAllText(filename));
        }

        public X509Certificate2 ReadCertificate(string pem)
        {
            return new X509Certificate2(DecodePemSection(pem, "CERTIFICATE"));
        }

        #endregion

        #region ReadPublicKey()

        public RSACryptoServiceProvider ReadPublicKeyFromFile(string filename)
        {
            return ReadPublicKey(File.ReadAllText(filename));
        }

        public RSACryptoServiceProvider ReadPublicKey(string pem)
        {
            var pub = DecodePemSection(pem, "PUBLIC KEY");

            var publicKeyConverter = new PublicKeyConverter();
            return publicKeyConverter.CreateFromDERFile(new MemoryStream(pub));
        }

        #endregion

        #region ReadPrivateKey()

        public RSACryptoServiceProvider ReadPrivateKeyFromFile(string filename)
        {
            return ReadPrivateKey(File.ReadAllText(filename));
        }

        public RSACryptoServiceProvider ReadPrivateKey(string pem)
        {
            byte[] key;

            // An unencrypted key may come as "PRIVATE KEY" or "RSA PRIVATE KEY". The first form is
            // used when both its header and footer occur; otherwise the second form is required,
            // and a missing one throws.
            if (ContainsHeader(pem, "PRIVATE KEY"))
            {
                key = DecodePemSection(pem, "PRIVATE KEY");
            }
            else
            {
                key = DecodePemSection(pem, "RSA PRIVATE KEY");
            }

            var privateKeyConverter = new PrivateKeyConverter();
            return privateKeyConverter.CreateFromDERFile(new MemoryStream(key));
        }

        #endregion

        #region ReadEncryptedPrivateKey()

        public RSACryptoServiceProvider ReadEncryptedPrivateKeyFromFile(string filename, string password)
        {
            return ReadEncryptedPrivateKey(File.ReadAllText(filename), password);
        }

        /// <summary>
        /// An "RSA PRIVATE KEY" section is decrypted here with the password; other input is decoded
        /// from the "ENCRYPTED PRIVATE KEY" section and handed to the converter with the password.
        /// </summary>
        public RSACryptoServiceProvider ReadEncryptedPrivateKey(string pem, string password)
        {
            if (ContainsHeader(pem, "RSA PRIVATE KEY"))
            {
                return ReadEncryptedPrivateKeyPKC8(pem, password);
            }

            var privateKeyTemplate = DecodePemSection(pem, "ENCRYPTED PRIVATE KEY");

            var privateKeyConverter = new PrivateKeyConverter();
            return privateKeyConverter.CreateFromDERFile(new MemoryStream(privateKeyTemplate), password);
        }

        private RSACryptoServiceProvider ReadEncryptedPrivateKeyPKC8(string pem, string password)
        {
            var key = DecryptPemSection(pem, password);

            var privateKeyConverter = new PrivateKeyConverter();
            return privateKeyConverter.CreateFromDERFile(new MemoryStream(key));
        }

        private static byte[] DecryptPemSection(string pem, string password)
        {
            // The text between the markers holds header lines followed by the base64 body, so it
            // is parsed as a MIME document to separate the two.
            var key = new PemReader().TrimCertificateDecoration(pem, "RSA PRIVATE KEY");
            var document = new MimeDocumentFactory().CreateMimeDocument(key);

            var fieldZero = document.Root.Headers[Defaults.pemFirstHeaderName];
            // The first header must equal this fixed identifier; any other value is rejected
            // through ThrowHelper.
            if (fieldZero != "1.2.840.113549.1.5.3")
            {
                ThrowHelper.Throw(Messages.InvalidFirstSequenceEntry, fieldZero);
            }

            var secondSequence = document.Root.Headers[Defaults.pemSecondHeaderName];
            // The second header holds the algorithm identifier and the base64 IV, separated by a
            // comma; a value with no comma fails here with an index error.
            var secondSequenceValues = secondSequence.Split(',');
            var algorithmName = secondSequenceValues[0];
            var iv = Base64Encoding.GetBytes(secondSequenceValues[1]);

            // This check comes after the IV is decoded, so a malformed IV fails before an
            // unsupported algorithm is reported.
            if (algorithmName != "1.2.840.113549.3.7")
            {
                throw new Exception(Messages.InvalidEncryptionAlgorithm);
            }

            var body = (MimeText)document.Root;
            var keyString = Convert.FromBase64String(body.Text);

            // The key comes from the IV and the password through KeyDerivation, and the same IV
            // then initialises Triple DES decryption.
            var derivedKey = KeyDerivation.DeriveKey(iv, password, 1, 2);

            SymmetricAlgorithm decryptionKey = TripleDES.Create();
            decryptionKey.Key = derivedKey;
            decryptionKey.IV = iv;

            // The decrypted bytes are DER key data, which the caller passes to
            // PrivateKeyConverter.
            return PrivateKeyConverter.Decrypt(keyString, decryptionKey);
        }

        #endregion
    }
}
