namespace Limilabs.Mail.DKIM
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using Limilabs.Client;
    using Limilabs.Client.Dns.Transports;
    using Limilabs.Mail.Dns;

    /// <summary>
    /// Fetches a DKIM public key (RFC 6376 3.6): the TXT record at selector._domainkey.domain,
    /// asked through the library's DNS client over UDP (again over TCP when the answer is
    /// truncated), its p= tag read as a DER SubjectPublicKeyInfo or RSAPublicKey.
    /// </summary>
    internal class DomainKeyParser
    {
        private readonly string _server;
        private readonly int? _port;

        /// <summary>
        /// Asks GlobalConfiguration.DnsServerAddress.
        /// </summary>
        public DomainKeyParser()
        {
        }

        /// <summary>
        /// Asks the given server (port 53 when none is given).
        /// </summary>
        internal DomainKeyParser(string server, int? port)
        {
            _server = server;
            _port = port;
        }

        /// <summary>
        /// The key, or null when there is no record, the key is revoked (empty p=) or unreadable.
        /// </summary>
        public RSACryptoServiceProvider GetPublicKey(string selector, string domain)
        {
            if (string.IsNullOrEmpty(selector) || string.IsNullOrEmpty(domain))
                return null;
            string name = selector + "._domainkey." + domain;
            try
            {
                foreach (string record in QueryTxt(name))
                {
                    string key;
                    if (!DkimSignatureParser.ParseTags(record).TryGetValue("p", out key))
                        continue;
                    key = DkimSignatureParser.Strip(key);
                    return key.Length == 0 ? null : ReadKey(Convert.FromBase64String(key));
                }
                Log.Write("No DKIM key record at " + name);
            }
            catch (Exception exception)
            {
                Log.Write("Cannot read the DKIM key at " + name + ": " + exception.Message);
            }
            return null;
        }

        /// <summary>
        /// The TXT records of the name, each one's strings joined; empty when the name has none.
        /// </summary>
        internal List<string> QueryTxt(string name)
        {
            DnsResponse response = Ask(DnsTransportFactory.CreateUdp(), name);
            if ((response.Flags & DnsHeaderFlags.Truncated) != 0)
                response = Ask(DnsTransportFactory.CreateTcp(), name);
            return response.GetRecords<DnsRecordTXT>().ConvertAll(record => record.TXT);
        }

        private DnsResponse Ask(DnsTransport transport, string name)
        {
            using (transport)
            {
                if (_server == null)
                    transport.Connect();
                else
                    transport.Connect(_server, _port);
                return transport.Resolve(new DnsHeader(name.TrimEnd('.'), QueryType.TXT, DnsClassType.Internet));
            }
        }

        /// <summary>
        /// An RSA public key from DER: a SubjectPublicKeyInfo whose BIT STRING holds an
        /// RSAPublicKey, or that RSAPublicKey alone.
        /// </summary>
        internal static RSACryptoServiceProvider ReadKey(byte[] der)
        {
            int offset = 0;
            ReadHeader(der, ref offset, 0x30);
            if (der[offset] == 0x30)
            {
                int algorithm = ReadHeader(der, ref offset, 0x30);
                offset += algorithm;
                ReadHeader(der, ref offset, 0x03);
                offset++;
                ReadHeader(der, ref offset, 0x30);
            }
            var parameters = new RSAParameters { Modulus = ReadInteger(der, ref offset), Exponent = ReadInteger(der, ref offset) };
            var rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(parameters);
            return rsa;
        }

        private static int ReadHeader(byte[] der, ref int offset, byte tag)
        {
            if (der[offset++] != tag)
                throw new FormatException("Unexpected DER tag " + der[offset - 1] + ".");
            int length = der[offset++];
            if ((length & 0x80) == 0)
                return length;
            int count = length & 0x7F;
            for (length = 0; count > 0; count--)
                length = (length << 8) | der[offset++];
            return length;
        }

        private static byte[] ReadInteger(byte[] der, ref int offset)
        {
            int length = ReadHeader(der, ref offset, 0x02);
            int start = offset;
            offset += length;
            for (; length > 1 && der[start] == 0; length--)
                start++;
            byte[] value = new byte[length];
            Array.Copy(der, start, value, 0, length);
            return value;
        }
    }
}
