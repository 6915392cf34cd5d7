/*
 * Drives the mail library's POP3 client against Pop3Server. Each test starts a server with chosen
 * messages and settings and connects over loopback. It then checks the client's results together
 * with the commands and logins the server recorded. The messages are held as CRLF text, so sizes,
 * numbering, dot-stuffing and deletion can be traced through the server's replies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Limilabs.Client;
using Limilabs.Client.POP3;
using Limilabs.Mail;
using Xunit;

namespace Tests
{
    public class Pop3Tests
    {
        private const string Plain = "From: Sender <sender@example.com>\r\nTo: user@localhost\r\nSubject: Plain subject one\r\n\r\nHello.\r\n";

        /// <summary>
        /// The body has a line starting with a dot and a lone dot line, and both must survive the
        /// server's dot-stuffing. All three messages are ASCII, so their string lengths equal their
        /// sizes in bytes.
        /// </summary>
        private const string WithAttachment =
            "From: Anna <anna@example.com>\r\nTo: user@localhost\r\nSubject: =?utf-8?B?R3LDvMOfZSBhdXMgS8O2bG4=?=\r\n" +
            "MIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n" +
            "--b1\r\nContent-Type: text/plain; charset=utf-8\r\n\r\nReport attached.\r\n.a line starting with a dot\r\n.\r\n" +
            "--b1\r\nContent-Type: text/plain; name=\"report.txt\"\r\nContent-Disposition: attachment; filename=\"report.txt\"\r\n" +
            "Content-Transfer-Encoding: base64\r\n\r\nTGluZSBvbmUKTGluZSB0d28K\r\n--b1--\r\n";

        private const string Third = "From: Bob <bob@example.com>\r\nTo: user@localhost\r\nSubject: Third\r\n\r\nBye.\r\n";

        private static Pop3 Connect(Pop3Server server)
        {
            var pop3 = new Pop3();
            // Accepts any server certificate so the handshake with the test certificate succeeds.
            pop3.ServerCertificateValidate += (sender, e) => e.IsValid = true;
            // The third argument chooses TLS from the first byte, matching the server's
            // ImplicitTls.
            pop3.Connect("127.0.0.1", server.Port, server.ImplicitTls);
            return pop3;
        }

        private static Pop3 LogIn(Pop3Server server)
        {
            Pop3 pop3 = Connect(server);
            pop3.Login("user", "secret");
            return pop3;
        }

        [Fact]
        public void PlainConnectionUpgradesWithStlsAndSslConnectionReadsCapabilities()
        {
            // The collection initializer adds STLS to the default capability list rather than
            // replacing it.
            using (var server = new Pop3Server { Capabilities = { "STLS" } })
            {
                using (Pop3 pop3 = Connect(server))
                {
                    // APOP is offered because the default greeting carries a timestamp.
                    Assert.Equal(new[] { "USER/PASS", "APOP" }, pop3.SupportedAuthenticationMethods().Select(m => m.Name));
                    Assert.Contains("STLS", pop3.Capability());
                    pop3.STLS();
                    Assert.NotNull(pop3.SSLStream);
                    // After STLS the capabilities come back without STLS, because the server hides
                    // it on a TLS stream.
                    Assert.DoesNotContain(Pop3Extension.STLS, pop3.SupportedExtensions());
                    pop3.Close();
                }

                // The same server now wraps each new connection in TLS before its greeting.
                server.ImplicitTls = true;
                using (Pop3 pop3 = Connect(server))
                {
                    Assert.NotNull(pop3.SSLStream);
                    Assert.Contains(Pop3Extension.UIDL, pop3.SupportedExtensions());
                    pop3.Close();
                }
            }
        }

        [Theory]
        [InlineData("USER")]
        [InlineData("PLAIN")]
        [InlineData("CRAM-MD5")]
        [InlineData("DIGEST-MD5")]
        [InlineData("APOP")]
        public void EachLoginIsAccepted(string method)
        {
            using (var server = new Pop3Server(Plain))
            using (Pop3 pop3 = Connect(server))
            {
                // Each entry logs in with one mechanism. Afterwards, server.Logins holding exactly
                // that name shows the client used it without first trying another, and a STAT
                // count of 1 shows the login succeeded.
                var logins = new Dictionary<string, Action>
                {
                    { "USER", () => pop3.Login("user", "secret") },
                    { "PLAIN", () => pop3.LoginPLAIN("user", "secret") },
                    { "CRAM-MD5", () => pop3.LoginCRAM("user", "secret") },
                    { "DIGEST-MD5", () => pop3.LoginDIGEST("user", "secret") },
                    { "APOP", () => pop3.LoginAPOP("user", "secret") },
                };
                logins[method]();
                Assert.Equal(1, pop3.GetAccountStat().MessageCount);
                pop3.Close();

                Assert.Equal(new[] { method }, server.Logins);
            }
        }

        [Theory]
        [InlineData("STLS|USER", "USER")]
        [InlineData(null, "USER")]
        public void BestLoginTakesThePreferredMethod(string capabilities, string expected)
        {
            // Assignment replaces the default list here: STLS|USER leaves just STLS and USER, and
            // null makes CAPA fail with -ERR. Either way the login must be USER, and it runs over
            // TLS only in the first case.
            using (var server = new Pop3Server { Capabilities = capabilities == null ? null : capabilities.Split('|').ToList() })
            using (Pop3 pop3 = Connect(server))
            {
                pop3.UseBestLogin("user", "secret");
                pop3.Close();

                Assert.Equal(new[] { expected }, server.Logins);
                Assert.Equal(capabilities != null && capabilities.StartsWith("STLS"), pop3.SSLStream != null);
            }
        }

        [Fact]
        public void GreetingWithoutTimestampOffersNoApop()
        {
            using (var server = new Pop3Server { Timestamp = null })
            using (Pop3 pop3 = Connect(server))
            {
                Assert.False(pop3.HasTimeStamp);
                Assert.DoesNotContain(Pop3AuthenticationMethod.APOP, pop3.SupportedAuthenticationMethods());
                // The client must refuse APOP itself, without sending the command, as the next
                // assertion checks.
                Assert.Throws<ServerException>(() => pop3.LoginAPOP("user", "secret"));
                Assert.DoesNotContain(server.Commands, c => c.StartsWith("APOP"));
            }
        }

        [Fact]
        public void NegativeRepliesAreServerErrorsWithTheServersText()
        {
            using (var server = new Pop3Server(Plain))
            using (Pop3 pop3 = Connect(server))
            {
                var login = Assert.Throws<ServerException>(() => pop3.Login("user", "wrong"));
                // The exception message is the server's text after -ERR.
                Assert.Equal("[AUTH] authentication failed", login.Message);

                pop3.Login("user", "secret");
                // Only one message exists, so number 2 gets -ERR. The Noop afterwards shows the
                // session is still usable.
                var retr = Assert.Throws<ServerException>(() => pop3.GetMessage(2));
                Assert.Equal("no such message", retr.Message);
                pop3.Noop();
            }
        }

        [Fact]
        public void MailboxGivesStatsSizesAndUids()
        {
            using (var server = new Pop3Server(Plain, WithAttachment, Third))
            using (Pop3 pop3 = LogIn(server))
            {
                AccountStats stats = pop3.GetAccountStat();
                Assert.Equal(3, stats.MessageCount);
                Assert.Equal(Plain.Length + WithAttachment.Length + Third.Length, stats.Size);
                // ListSize returns pairs keyed by message number, and ordering by key keeps the
                // assertion independent of dictionary order.
                Assert.Equal(new long[] { Plain.Length, WithAttachment.Length, Third.Length }, pop3.ListSize().OrderBy(p => p.Key).Select(p => p.Value));
                Assert.Equal(WithAttachment.Length, pop3.ListSize(2));
                Assert.Equal(new[] { "uid-1", "uid-2", "uid-3" }, pop3.ListUniqueID().OrderBy(p => p.Key).Select(p => p.Value));
                Assert.Equal("uid-2", pop3.ListUniqueID(2));
                Assert.Equal(new[] { "uid-1", "uid-2", "uid-3" }, pop3.GetAll());
                Assert.Equal(Third.Length, pop3.ListSizeByUID()["uid-3"]);
            }
        }

        [Fact]
        public void MessagesAndHeadersAreReadByNumberAndByUid()
        {
            using (var server = new Pop3Server(Plain, WithAttachment))
            using (Pop3 pop3 = LogIn(server))
            {
                IMail mail = new MailBuilder().CreateFromEml(pop3.GetMessage(2));
                Assert.Equal("Grüße aus Köln", mail.Subject);
                Assert.Equal("anna@example.com", mail.From[0].Address);
                // Text keeps both dot-led lines, which shows the client undid the server's
                // dot-stuffing.
                Assert.Equal("Report attached.\r\n.a line starting with a dot\r\n.", mail.Text.TrimEnd());
                Assert.Equal("report.txt", mail.Attachments.Single().FileName);
                Assert.Equal("Line one\nLine two\n", Encoding.ASCII.GetString(mail.Attachments[0].Data));

                string headers = pop3.GetHeaders(1);
                Assert.Equal("Plain subject one", new MailBuilder().CreateFromEml(headers).Subject);
                Assert.DoesNotContain("Hello.", headers);

                Assert.Equal(WithAttachment, pop3.GetMessageByUID("uid-2"));
                Assert.Equal("Plain subject one", new MailBuilder().CreateFromEml(pop3.GetHeadersByUID("uid-1")).Subject);
                // The two by-UID calls together issue exactly one bare UIDL command.
                Assert.Single(server.Commands, "UIDL");
            }
        }

        [Fact]
        public void DeletedMessagesAreGoneAfterQuit()
        {
            using (var server = new Pop3Server(Plain, WithAttachment, Third))
            {
                using (Pop3 pop3 = LogIn(server))
                {
                    pop3.DeleteMessage(1);
                    pop3.DeleteMessageByUID("uid-3");
                    // Deletions already hide messages within the same session.
                    Assert.Equal(1, pop3.GetAccountStat().MessageCount);
                    pop3.Close();
                }

                using (Pop3 pop3 = LogIn(server))
                {
                    // The server applies deletions only at QUIT, so finding the former second
                    // message as number 1 shows Close ended the first session with QUIT.
                    Assert.Equal(WithAttachment, pop3.GetMessage(1));
                    Assert.Equal(1, pop3.GetAccountStat().MessageCount);
                }
            }
        }
    }
}
