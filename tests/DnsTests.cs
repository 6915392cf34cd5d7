/*
 * Tests the library's DNS client and its DKIM key lookup against the scripted DnsServer on a
 * loopback port. Each test passes a reply function that reads the question and builds answers with
 * the server's helpers. It then queries through DomainKeyParser or Ask and checks the parsed
 * records and the transports the server recorded. Keys are compared only by the first bytes of
 * their modulus.
 */
using System;
using System.Security.Cryptography;
using Limilabs.Client.Dns.Transports;
using Limilabs.Mail.DKIM;
using Limilabs.Mail.Dns;
using Xunit;

namespace Tests
{
    public class DnsTests
    {
        // A 1024-bit RSA public key (SubjectPublicKeyInfo) and the first bytes of its modulus.
        private const string Key = "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDSfkioVSnmXigEgy3+FdA7vpv6P+B7Qoegc0qSkwbJ0SbgwNupcZUx/bJq+0GXIZ3K/v3NxG2+m3wNcHycC/zgrLgd34RnvcdsE9PWzxydKrod3OCBn7Sad45SWtZjPzyDAp3v+50l67QkwID2w+skVCWXip3yGQCQWbp9FLPcRQIDAQAB";
        private const string Modulus = "D2-7E-48-A8-55-29-E6-5E";

        private static string ModulusOf(RSACryptoServiceProvider key)
        {
            // ExportParameters(false) takes only the public part; BitConverter.ToString writes the
            // first 8 modulus bytes as dash-separated hex pairs, the same form as Modulus.
            return BitConverter.ToString(key.ExportParameters(false).Modulus, 0, 8);
        }

        private static DnsResponse Ask(DnsTransport transport, int port, string name, QueryType type)
        {
            // The transport is disposed as soon as Resolve returns, so every call needs a fresh
            // transport and the returned response must stay readable on its own.
            using (transport)
            {
                transport.Connect("127.0.0.1", port);
                return transport.Resolve(new DnsHeader(name, type, DnsClassType.Internet));
            }
        }

        [Fact]
        public void DkimPublicKeyIsReadFromTheDnsServer()
        {
            string asked = null;
            using (var server = new DnsServer((query, tcp) =>
            {
                int type;
                // Type 16 is TXT; the DKIM key of selector sel for example.test must be asked at
                // sel._domainkey.example.test, which the assertion below checks.
                asked = DnsServer.Question(query, out type) + " " + type;
                return DnsServer.Reply(query, 0, false, DnsServer.Record(16, DnsServer.Text("v=DKIM1; k=rsa; p=" + Key)));
            }))
            {
                RSACryptoServiceProvider key = new DomainKeyParser("127.0.0.1", server.Port).GetPublicKey("sel", "example.test");

                Assert.Equal("sel._domainkey.example.test 16", asked);
                Assert.Equal(Modulus, ModulusOf(key));
                Assert.Equal(new[] { "UDP" }, server.Transports);
            }
        }

        [Fact]
        public void MxTxtAndSrvRecordsAreReadOverUdpAndTcp()
        {
            using (var server = new DnsServer((query, tcp) =>
            {
                int type;
                DnsServer.Question(query, out type);
                // The reply depends only on the query type: 15 (MX) gets two exchanges, 16 (TXT)
                // one SPF string, and anything else, here the SRV query, one SRV record.
                switch (type)
                {
                    case 15:
                        return DnsServer.Reply(query, 0, false,
                            DnsServer.Record(15, DnsServer.Short(10), DnsServer.Name("mail.example.test")),
                            DnsServer.Record(15, DnsServer.Short(20), DnsServer.Name("backup.example.test")));
                    case 16:
                        return DnsServer.Reply(query, 0, false, DnsServer.Record(16, DnsServer.Text("v=spf1 mx -all")));
                    default:
                        return DnsServer.Reply(query, 0, false, DnsServer.Record(33,
                            DnsServer.Short(0), DnsServer.Short(5), DnsServer.Short(993), DnsServer.Name("mail.example.test")));
                }
            }))
            {
                // Each factory is called once per Ask because Ask disposes the transport it is
                // given; the same three queries run over UDP first, then over TCP.
                foreach (Func<DnsTransport> transport in new Func<DnsTransport>[] { DnsTransportFactory.CreateUdp, DnsTransportFactory.CreateTcp })
                {
                    var mx = Ask(transport(), server.Port, "example.test", QueryType.MX).GetRecords<DnsRecordMX>();
                    Assert.Equal(new[] { "10 mail.example.test", "20 backup.example.test" }, mx.ConvertAll(r => r.Preference + " " + r.Exchange));

                    var txt = Ask(transport(), server.Port, "example.test", QueryType.TXT).GetRecords<DnsRecordTXT>();
                    Assert.Equal("v=spf1 mx -all", Assert.Single(txt).TXT);

                    DnsRecordSRV srv = Assert.Single(Ask(transport(), server.Port, "_imaps._tcp.example.test", QueryType.SRV).GetRecords<DnsRecordSRV>());
                    Assert.Equal("0 5 993 mail.example.test", srv.Priority + " " + srv.Weight + " " + srv.Port + " " + srv.Host);
                }
                // The order shows that every query went out on the transport under test, with no
                // switch between them.
                Assert.Equal(new[] { "UDP", "UDP", "UDP", "TCP", "TCP", "TCP" }, server.Transports);
            }
        }

        [Fact]
        public void CompressedNamesPointBackIntoTheAnswer()
        {
            // "mail" followed by a pointer to the question's name (offset 12), then a pointer forward.
            byte[] compressed = { 4, (byte)'m', (byte)'a', (byte)'i', (byte)'l', 0xC0, 12 };
            byte[] forward = { 4, (byte)'m', (byte)'a', (byte)'i', (byte)'l', 0xC0, 200 };
            using (var server = new DnsServer((query, tcp) => DnsServer.Reply(query, 0, false,
                DnsServer.Record(15, DnsServer.Short(10), DnsServer.Question(query, out _) == "example.test" ? compressed : forward))))
            {
                // The pointer's 12 is the offset of the question's name right after the 12-byte
                // header, so mail plus example.test reads mail.example.test.
                DnsRecordMX mx = Assert.Single(Ask(DnsTransportFactory.CreateUdp(), server.Port, "example.test", QueryType.MX).GetRecords<DnsRecordMX>());
                Assert.Equal("mail.example.test", mx.Exchange);

                // For other.test the reply is 49 bytes (12 header, 16 question, 12 record header,
                // 9 data), so a pointer to offset 200 leads outside the message and the lookup
                // must throw.
                Assert.Throws<InvalidOperationException>(() => Ask(DnsTransportFactory.CreateUdp(), server.Port, "other.test", QueryType.MX));
            }
        }

        [Fact]
        public void TruncatedUdpAnswerIsAskedAgainOverTcp()
        {
            // Over UDP the server answers with no records but the TC bit set; only the TCP answer
            // carries the key.
            using (var server = new DnsServer((query, tcp) => tcp
                ? DnsServer.Reply(query, 0, false, DnsServer.Record(16, DnsServer.Text("v=DKIM1; k=rsa; p=" + Key)))
                : DnsServer.Reply(query, 0, true)))
            {
                RSACryptoServiceProvider key = new DomainKeyParser("127.0.0.1", server.Port).GetPublicKey("sel", "example.test");

                Assert.Equal(Modulus, ModulusOf(key));
                // The truncated UDP answer must lead to exactly one repeat of the query over TCP.
                Assert.Equal(new[] { "UDP", "TCP" }, server.Transports);
            }
        }

        [Fact]
        public void TxtRecordOfSeveralStringsIsJoined()
        {
            // The key record is split into three character-strings that must be joined with
            // nothing in between; each piece stays below 255 bytes because Text writes its length
            // as one byte.
            using (var server = new DnsServer((query, tcp) => DnsServer.Reply(query, 0, false,
                DnsServer.Record(16, DnsServer.Text("v=DKIM1; k=rsa; p=" + Key.Substring(0, 100), Key.Substring(100, 100), Key.Substring(200))))))
            {
                RSACryptoServiceProvider key = new DomainKeyParser("127.0.0.1", server.Port).GetPublicKey("sel", "example.test");

                Assert.Equal(Modulus, ModulusOf(key));
            }
        }

        [Fact]
        public void NameThatDoesNotExistHasNoRecords()
        {
            // Response code 3 is the name error, with no answer records, for every query.
            using (var server = new DnsServer((query, tcp) => DnsServer.Reply(query, 3, false)))
            {
                DnsResponse response = Ask(DnsTransportFactory.CreateUdp(), server.Port, "nothing.example.test", QueryType.MX);

                Assert.Equal(DnsResponseCode.NameError, response.ResponseCode);
                Assert.Empty(response.GetRecords<DnsRecordMX>());
                // For a name that does not exist, GetPublicKey returns null rather than throwing.
                Assert.Null(new DomainKeyParser("127.0.0.1", server.Port).GetPublicKey("sel", "nothing.example.test"));
            }
        }
    }
}
