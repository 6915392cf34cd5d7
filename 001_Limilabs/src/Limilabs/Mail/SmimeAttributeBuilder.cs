using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Limilabs.Mail
{
    /// <summary>
    /// Builds the signed attribute SMIMEEncryptionKeyPreference (RFC 5751, 2.5.3): the issuer and
    /// serial number of the certificate replies should be encrypted for.
    /// </summary>
    internal static class SmimeAttributeBuilder
    {
        private const string EncryptionKeyPreferenceOid = "1.2.840.113549.1.9.16.2.11";

        public static AsnEncodedData Build(X509Certificate2 certificate)
        {
            byte[] serial = certificate.GetSerialNumber();
            Array.Reverse(serial);
            if (serial.Length > 0 && serial[0] >= 0x80)
            {
                byte[] padded = new byte[serial.Length + 1];
                Array.Copy(serial, 0, padded, 1, serial.Length);
                serial = padded;
            }

            var issuerAndSerial = new List<byte>(certificate.IssuerName.RawData);
            issuerAndSerial.AddRange(Tlv(0x02, serial));
            // [0] IMPLICIT IssuerAndSerialNumber: the sequence's contents under a context tag.
            byte[] value = Tlv(0xA0, issuerAndSerial.ToArray());
            return new AsnEncodedData(new Oid(EncryptionKeyPreferenceOid), value);
        }

        private static byte[] Tlv(byte tag, byte[] content)
        {
            var result = new List<byte> { tag };
            int length = content.Length;
            if (length < 0x80)
                result.Add((byte)length);
            else
            {
                var lengthBytes = new List<byte>();
                for (; length > 0; length >>= 8)
                    lengthBytes.Insert(0, (byte)(length & 0xFF));
                result.Add((byte)(0x80 | lengthBytes.Count));
                result.AddRange(lengthBytes);
            }
            result.AddRange(content);
            return result.ToArray();
        }
    }
}
