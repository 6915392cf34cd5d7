/*
 * Drives the mail library's SMTP client against the scripted loopback server and checks what
 * reached the wire. The tests cover the STARTTLS and implicit TLS paths, which login mechanism is
 * chosen, recipients taken from Bcc and Cc, dot-stuffing, and how rejections surface. Each test
 * starts its own server and client and disposes both. CreateMail gives one message with a To, a
 * Bcc and a body line that starts with a dot.
 */
using Limilabs.Client;
using Limilabs.Client.SMTP;
using Limilabs.Mail;
using Limilabs.Mail.Headers;
using Xunit;

namespace Tests
{
    public class SmtpTests
    {
        private static IMail CreateMail()
        {
            var builder = new MailBuilder();
            builder.From.Add(new MailBox("from@example.com", "From"));
            builder.To.Add(new MailBox("to@example.com", "To"));
            builder.Bcc.Add(new MailBox("hidden@example.com", "Hidden"));
            builder.Subject = "Hello";
            // The client must dot-stuff this second line and the server unstuffs it, so it should
            // arrive unchanged.
            builder.Text = "Body\r\n.line starting with a dot";
            return builder.Create();
        }

        private static Smtp CreateClient()
        {
            var smtp = new Smtp();
            // Accepts any server certificate so the TLS tests can run against the loopback server.
            smtp.ServerCertificateValidate += (sender, e) => e.IsValid = true;
            return smtp;
        }

        [Fact]
        public void StartTlsUpgradesAndGreetsAgainBeforeLogin()
        {
            using (var server = new SmtpServer { Extensions = { "STARTTLS", "AUTH LOGIN" } })
            using (Smtp smtp = CreateClient())
            {
                smtp.Connect("127.0.0.1", server.Port);
                smtp.StartTLS();
                smtp.UseBestLogin("user", "secret");
                smtp.SendMessage(CreateMail());
                smtp.Close();

                Assert.NotNull(smtp.SSLStream);
                // Command 0 is the first EHLO; the upgrade must be followed at once by a fresh
                // EHLO before AUTH.
                Assert.Equal(new[] { "STARTTLS", "EHLO" }, server.Commands.GetRange(1, 2).ConvertAll(c => c.Split(' ')[0]));
                Assert.Equal(new[] { "LOGIN" }, server.Logins);
                Assert.Single(server.Messages);
            }
        }

        [Fact]
        public void SslConnectionSendsTheMessageWithoutBccAndUnstuffsDots()
        {
            using (var server = new SmtpServer { ImplicitTls = true })
            using (Smtp smtp = CreateClient())
            {
                smtp.ConnectSSL("127.0.0.1", server.Port);
                SmtpResponse response = smtp.SendMessage(CreateMail());
                smtp.Close();

                Assert.Equal(250, response.Code);
                // The hidden recipient still gets a RCPT command, even though its header must not
                // appear in the message.
                Assert.Contains("RCPT TO:<hidden@example.com>", server.Commands);
                string message = server.Messages[0];
                Assert.DoesNotContain("Bcc:", message);
                Assert.Contains("\r\n.line starting with a dot", message);
            }
        }

        [Theory]
        [InlineData("AUTH PLAIN", "PLAIN")]
        [InlineData("AUTH CRAM-MD5", "CRAM-MD5")]
        [InlineData("AUTH CRAM-MD5 LOGIN PLAIN", "LOGIN")]
        public void BestLoginTakesThePreferredMethod(string auth, string expected)
        {
            using (var server = new SmtpServer { Extensions = { auth } })
            using (Smtp smtp = CreateClient())
            {
                smtp.Connect("127.0.0.1", server.Port);
                smtp.UseBestLogin("user", "secret");
                smtp.Close();

                // With CRAM-MD5, LOGIN and PLAIN all offered, the library is expected to pick
                // LOGIN.
                Assert.Equal(new[] { expected }, server.Logins);
            }
        }

        [Fact]
        public void BestLoginWithoutAuthUpgradesToTlsAndSendsNoLogin()
        {
            using (var server = new SmtpServer { Extensions = { "STARTTLS" } })
            using (Smtp smtp = CreateClient())
            {
                smtp.Connect("127.0.0.1", server.Port);
                // With STARTTLS but no AUTH offered, UseBestLogin is expected to upgrade the
                // connection and send no AUTH.
                smtp.UseBestLogin("user", "secret");
                smtp.Close();

                Assert.NotNull(smtp.SSLStream);
                Assert.Empty(server.Logins);
            }
        }

        [Fact]
        public void RawEmlIsSentAsItCameToItsRecipients()
        {
            const string eml = "From: from@example.com\r\nTo: to@example.com\r\nCc: cc@example.com\r\nSubject: Raw\r\n\r\n.line starting with a dot\r\n";
            using (var server = new SmtpServer())
            using (Smtp smtp = CreateClient())
            {
                smtp.Connect("127.0.0.1", server.Port);
                // The recipients come from the To and Cc headers of the raw text, and the text
                // must reach the server unchanged.
                smtp.SendMessage(SmtpMail.CreateFromEml(eml));
                smtp.Close();

                Assert.Contains("MAIL FROM:<from@example.com>", server.Commands);
                Assert.Contains("RCPT TO:<cc@example.com>", server.Commands);
                Assert.Equal(eml, server.Messages[0]);
            }
        }

        [Fact]
        public void RejectedRecipientResetsTheTransactionForTheNextMessage()
        {
            using (var server = new SmtpServer { RejectRcptTo = "hidden@example.com" })
            using (Smtp smtp = CreateClient())
            {
                smtp.Connect("127.0.0.1", server.Port);
                // Passing false makes SendMessage return the 550 response instead of throwing, as
                // the default call in the last test does.
                Assert.Equal(550, smtp.SendMessage(CreateMail(), false).Code);
                server.RejectRcptTo = null;
                smtp.SendMessage(CreateMail());
                smtp.Close();

                // The server keeps the transaction open after the rejected RCPT, so without RSET
                // the second MAIL would get 503 and no message would be stored.
                Assert.Contains("RSET", server.Commands);
                Assert.Single(server.Messages);
            }
        }

        [Fact]
        public void WrongPasswordAndRejectedSenderAreServerErrors()
        {
            using (var server = new SmtpServer { Extensions = { "AUTH LOGIN" }, RejectMailFrom = "from@example.com" })
            using (Smtp smtp = CreateClient())
            {
                smtp.Connect("127.0.0.1", server.Port);
                // The server's 535 text comes back in the exception message.
                var login = Assert.Throws<ServerException>(() => smtp.UseBestLogin("user", "wrong"));
                Assert.Contains("authentication failed", login.Message);

                SmtpResponse quiet = smtp.SendMessage(CreateMail(), false);
                Assert.Equal(550, quiet.Code);
                var send = Assert.Throws<ServerException>(() => smtp.SendMessage(CreateMail()));
                Assert.Contains("sender rejected", send.Message);
                // The rejected MAIL never opened a transaction, so neither send reached DATA.
                Assert.Empty(server.Messages);
            }
        }
    }
}
