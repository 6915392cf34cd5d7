namespace Limilabs.Mail.DKIM
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Security.Cryptography;
    using System.Text;
    using Limilabs.Client;

    /// <summary>
    /// Fetches a DKIM public key (RFC 6376 3.6): the TXT record at selector._domainkey.domain,
    /// asked of the system's DNS servers over UDP (TCP when truncated), its p= tag read as a DER
    /// SubjectPublicKeyInfo or RSAPublicKey.
    /// </summary>
    internal class DomainKeyParser
    {
        private const int Timeout = 5000;
        private const ushort TypeTxt = 16;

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
        internal static List<string> QueryTxt(string name)
        {
            byte[] random = new byte[2];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
                generator.GetBytes(random);
            ushort id = (ushort)((random[0] << 8) | random[1]);
            byte[] query = CreateQuery(new IdnMapping().GetAscii(name.TrimEnd('.')), id);
            Exception error = null;
            foreach (IPAddress server in GetServers())
            {
                try
                {
                    byte[] response = AskUdp(server, query);
                    if ((response[2] & 0x02) != 0)
                        response = AskTcp(server, query);
                    return ReadTxt(response, id);
                }
                catch (Exception exception)
                {
                    error = exception;
                }
            }
            throw error ?? new MailException("No DNS server found.");
        }

        /// <summary>
        /// A recursive TXT/IN query with an EDNS0 record allowing 4096-byte UDP answers.
        /// </summary>
        private static byte[] CreateQuery(string name, ushort id)
        {
            var stream = new MemoryStream();
            stream.Write(new byte[] { (byte)(id >> 8), (byte)id, 1, 0, 0, 1, 0, 0, 0, 0, 0, 1 }, 0, 12);
            foreach (string label in name.Split('.'))
            {
                byte[] bytes = Encoding.ASCII.GetBytes(label);
                stream.WriteByte((byte)bytes.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
            stream.Write(new byte[] { 0, 0, (byte)TypeTxt, 0, 1, 0, 0, 41, 16, 0, 0, 0, 0, 0, 0, 0 }, 0, 16);
            return stream.ToArray();
        }

        private static byte[] AskUdp(IPAddress server, byte[] query)
        {
            using (var udp = new UdpClient(server.AddressFamily))
            {
                udp.Client.ReceiveTimeout = Timeout;
                udp.Connect(server, 53);
                udp.Send(query, query.Length);
                IPEndPoint from = null;
                return udp.Receive(ref from);
            }
        }

        private static byte[] AskTcp(IPAddress server, byte[] query)
        {
            using (var tcp = new TcpClient(server.AddressFamily) { ReceiveTimeout = Timeout, SendTimeout = Timeout })
            {
                tcp.Connect(server, 53);
                NetworkStream stream = tcp.GetStream();
                stream.Write(new[] { (byte)(query.Length >> 8), (byte)query.Length }, 0, 2);
                stream.Write(query, 0, query.Length);
                byte[] length = ReadFully(stream, 2);
                return ReadFully(stream, (length[0] << 8) | length[1]);
            }
        }

        private static byte[] ReadFully(Stream stream, int count)
        {
            byte[] data = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                if ((n = stream.Read(data, read, count - read)) == 0)
                    throw new EndOfStreamException();
            }
            return data;
        }

        private static List<string> ReadTxt(byte[] response, ushort id)
        {
            if (response.Length < 12 || ((response[0] << 8) | response[1]) != id)
                throw new MailException("Unexpected DNS response.");
            int rcode = response[3] & 0x0F;
            if (rcode != 0 && rcode != 3)
                throw new MailException("DNS error " + rcode + ".");

            var records = new List<string>();
            int offset = 12;
            for (int i = (response[4] << 8) | response[5]; i > 0; i--)
                offset = SkipName(response, offset) + 4;
            for (int i = (response[6] << 8) | response[7]; i > 0; i--)
            {
                offset = SkipName(response, offset);
                int type = (response[offset] << 8) | response[offset + 1];
                int length = (response[offset + 8] << 8) | response[offset + 9];
                offset += 10;
                if (type == TypeTxt)
                {
                    var text = new StringBuilder();
                    for (int p = offset; p < offset + length; p += response[p] + 1)
                        text.Append(Encoding.ASCII.GetString(response, p + 1, response[p]));
                    records.Add(text.ToString());
                }
                offset += length;
            }
            return records;
        }

        private static int SkipName(byte[] data, int offset)
        {
            while (data[offset] != 0)
            {
                if ((data[offset] & 0xC0) == 0xC0)
                    return offset + 2;
                offset += data[offset] + 1;
            }
            return offset + 1;
        }

        /// <summary>
        /// The name servers of /etc/resolv.conf on Unix, else those of the network interfaces.
        /// </summary>
        private static List<IPAddress> GetServers()
        {
            var servers = new List<IPAddress>();
            IPAddress address;
            if (Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX)
            {
                if (File.Exists("/etc/resolv.conf"))
                {
                    foreach (string line in File.ReadAllLines("/etc/resolv.conf"))
                    {
                        string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length > 1 && parts[0] == "nameserver" && IPAddress.TryParse(parts[1].Split('%')[0], out address))
                            servers.Add(address);
                    }
                }
                return servers;
            }
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;
                foreach (IPAddress server in nic.GetIPProperties().DnsAddresses)
                {
                    if (!servers.Contains(server) && !server.IsIPv6SiteLocal)
                        servers.Add(server);
                }
            }
            return servers;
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
