/*
 * Exercises the mail tools by building small messages as EML strings, parsing them with
 * MailBuilder and checking what each tool reports. Bounce is run on a delivery-status report, and
 * NetMailMessageConverter turns a System.Net.Mail message into a mail that is rendered and parsed
 * again. PartialMailJoiner reassembles fragments cut from one message, MBoxReader splits a mailbox
 * text, and NaiveBayesLearn is trained and then asked for spam probabilities. The static helpers
 * only assemble inputs, and no state is shared between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using Limilabs.Mail;
using Limilabs.Mail.Headers;
using Limilabs.Mail.Tools;
using Limilabs.Mail.Tools.MBox;
using Limilabs.Mail.Tools.Spam;
using Xunit;

namespace Tests
{
    public class ToolsTests
    {
        private static IMail Parse(string eml)
        {
            return new MailBuilder().CreateFromEml(eml);
        }

        /// <summary>
        /// A multipart/report with a readable part and a delivery-status part. That part holds one
        /// per-message block and three per-recipient blocks separated by blank lines: one failed
        /// with a diagnostic code, one delayed and one delivered. Only the subject varies, which
        /// lets the forwarded-report test reuse the same report.
        /// </summary>
        private static string DeliveryReport(string subject)
        {
            return "From: MAILER-DAEMON@mx.example.com\r\nTo: sender@example.com\r\nSubject: " + subject + "\r\n"
                + "MIME-Version: 1.0\r\nContent-Type: multipart/report; report-type=delivery-status; boundary=\"b1\"\r\n\r\n"
                + "--b1\r\nContent-Type: text/plain\r\n\r\nDelivery failed.\r\n"
                + "--b1\r\nContent-Type: message/delivery-status\r\n\r\nReporting-MTA: dns; mx.example.com\r\n\r\n"
                + "Final-Recipient: rfc822; nobody@example.org\r\nAction: failed\r\nStatus: 5.1.1\r\nDiagnostic-Code: smtp; 550 User unknown\r\n\r\n"
                + "Final-Recipient: rfc822; slow@example.net\r\nAction: delayed\r\nStatus: 4.4.1\r\n\r\n"
                + "Final-Recipient: rfc822; ok@example.com\r\nAction: delivered\r\nStatus: 2.0.0\r\n"
                + "--b1--\r\n";
        }

        [Fact]
        public void BounceGivesEachFailedOrDelayedRecipientOfADeliveryReport()
        {
            // ExamineAll is expected to return one result per failed or delayed recipient, in
            // report order, and to leave out the delivered one.
            List<BounceResult> results = new Bounce().ExamineAll(Parse(DeliveryReport("Undelivered Mail")));

            Assert.Equal(new[] { "nobody@example.org", "slow@example.net" }, results.Select(x => x.Recipient));
            Assert.Equal(new[] { DSNAction.Failed, DSNAction.Delayed }, results.Select(x => x.Action));
            Assert.Equal(new[] { "5.1.1", "4.4.1" }, results.Select(x => x.Status));
            // Reason is the Diagnostic-Code value as written, including its "smtp;" type prefix.
            Assert.Equal("smtp; 550 User unknown", results[0].Reason);
        }

        [Fact]
        public void ForwardedReportIsNoBounce()
        {
#pragma warning disable 618
            // The same report under a Fwd: subject must be judged no bounce. Assert.Same requires
            // the shared NOTABOUNCE instance, not an equal copy. Warning 618, use of an obsolete
            // member, is silenced only around this call.
            Assert.Same(BounceResult.NOTABOUNCE, new Bounce().Examine(Parse(DeliveryReport("Fwd: Undelivered Mail"))));
#pragma warning restore 618
        }

        [Fact]
        public void NetMailMessageBecomesAMailThatRendersAndParsesBack()
        {
            // The non-ASCII subject and bodies test that header and body encoding survive
            // rendering. Bob is added without a display name and Carol with one, so both address
            // forms are covered.
            var message = new MailMessage { From = new System.Net.Mail.MailAddress("alice@example.com", "Alice"), Subject = "Report für Zürich" };
            message.To.Add("bob@example.com");
            message.To.Add(new System.Net.Mail.MailAddress("carol@example.com", "Carol"));
            message.CC.Add("dave@example.com");
            message.AlternateViews.Add(AlternateView.CreateAlternateViewFromString("Grüße", Encoding.UTF8, "text/plain"));
            message.AlternateViews.Add(AlternateView.CreateAlternateViewFromString("<b>Grüße</b>", Encoding.UTF8, "text/html"));
            // One attachment comes from raw bytes including 250, the other from a string, with its
            // content type left to System.Net.Mail.
            message.Attachments.Add(new Attachment(new MemoryStream(new byte[] { 1, 2, 250 }), "data.bin", "application/octet-stream"));
            message.Attachments.Add(Attachment.CreateAttachmentFromString("a,b", "table.csv"));

            // Rendering to EML and parsing back checks the converted mail through its EML form,
            // not only the object the converter returns.
            IMail mail = Parse(new NetMailMessageConverter().CreateIMail(message).RenderEml());

            Assert.Equal("Alice", mail.From.Single().Name);
            Assert.Equal("alice@example.com", mail.From.Single().Address);
            // To entries are cast to MailBox to reach Address, and the order of the To.Add calls
            // is expected to be kept.
            Assert.Equal(new[] { "bob@example.com", "carol@example.com" }, mail.To.Cast<MailBox>().Select(x => x.Address));
            Assert.Equal("dave@example.com", ((MailBox)mail.Cc.Single()).Address);
            Assert.Equal("Report für Zürich", mail.Subject);
            Assert.Equal("Grüße", mail.Text);
            Assert.Equal("<b>Grüße</b>", mail.Html);
            Assert.Equal(new[] { "data.bin", "table.csv" }, mail.Attachments.Select(x => x.FileName));
            Assert.Equal(new byte[] { 1, 2, 250 }, mail.Attachments[0].Data);
            Assert.Equal("a,b", Encoding.UTF8.GetString(mail.Attachments[1].Data));
        }

        /// <summary>
        /// A complete message with a text part and a base64 attachment that decodes to bytes 1, 2,
        /// 3, 4. Fragments cuts it into three pieces, and the join test expects exactly this
        /// content back.
        /// </summary>
        private const string Whole = "From: alice@example.com\r\nSubject: Big message\r\nMessage-ID: <inner@example.com>\r\nMIME-Version: 1.0\r\n"
            + "Content-Type: multipart/mixed; boundary=\"xx\"\r\n\r\n--xx\r\nContent-Type: text/plain\r\n\r\nThe whole body.\r\n"
            + "--xx\r\nContent-Type: application/octet-stream\r\nContent-Disposition: attachment; filename=\"f.bin\"\r\n"
            + "Content-Transfer-Encoding: base64\r\n\r\nAQIDBA==\r\n--xx--\r\n";

        /// <summary>
        /// The three fragments of Whole (RFC 2046 5.2.2), split at line ends.
        /// </summary>
        private static List<IMail> Fragments()
        {
            // Each cut falls just after the first CRLF at or beyond one third and two thirds of
            // Whole, so no line is split. Whole has 350 characters, third is 116, and the cuts
            // land at 145 and 244.
            int third = Whole.Length / 3;
            int first = Whole.IndexOf("\r\n", third) + 2, second = Whole.IndexOf("\r\n", 2 * third) + 2;
            string[] bodies = { Whole.Substring(0, first), Whole.Substring(first, second - first), Whole.Substring(second) };
            return bodies.Select((body, i) => Parse("From: alice@example.com\r\nSubject: Big message (" + (i + 1) + "/3)\r\n"
                + "Message-ID: <part" + i + "@example.com>\r\nMIME-Version: 1.0\r\n"
                + "Content-Type: message/partial; id=\"big@example.com\"; number=" + (i + 1) + "; total=3\r\n\r\n" + body)).ToList();
        }

        [Fact]
        public void PartialFragmentsAreJoinedBackIntoTheWholeMessage()
        {
            List<IMail> fragments = Fragments();
            var joiner = new PartialMailJoiner();

            // Pieces arrive out of order, and Add is expected to return false while any piece is
            // still missing.
            Assert.False(joiner.Add(fragments[2]));
            Assert.False(joiner.Add(fragments[0]));
            IMail other = Parse("MIME-Version: 1.0\r\nContent-Type: message/partial; id=\"other@example.com\"; number=2; total=3\r\n\r\nx\r\n");
            // A piece with a different id is refused with ArgumentException, and the joiner still
            // accepts the remaining piece afterwards, returning true once all three are in.
            Assert.Throws<ArgumentException>(() => joiner.Add(other));
            Assert.True(joiner.Add(fragments[1]));
            // The joined mail is rendered and parsed again, and its subject and Message-ID must be
            // those inside Whole rather than the outer (n/3) ones.
            IMail joined = Parse(joiner.Join().RenderEml());

            Assert.False(joined.IsPartial);
            Assert.Equal("Big message", joined.Subject);
            Assert.Equal("inner@example.com", joined.MessageID);
            Assert.Equal("The whole body.", joined.Text.Trim());
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, joined.Attachments.Single().Data);
        }

        [Fact]
        public void MissingFragmentIsReportedAndStopsTheJoin()
        {
            List<IMail> fragments = Fragments();
            var joiner = new PartialMailJoiner();

            Assert.False(joiner.Add(fragments[0]));
            Assert.False(joiner.Add(fragments[2]));
            // With only pieces 1 and 3, Join throws and names the missing number; Trim allows for
            // whitespace around the message text.
            ArgumentException error = Assert.Throws<ArgumentException>(() => joiner.Join());
            Assert.Equal("Missing part: 2", error.Message.Trim());
        }

        private static List<MBoxMessage> ReadMBox(string mbox)
        {
            // The mbox text is ASCII with bare LF line ends.
            var reader = new MBoxReader(new MemoryStream(Encoding.ASCII.GetBytes(mbox)));
            var messages = new List<MBoxMessage>();
            MBoxMessage message;
            // ReadNext returns null once no message is left, which ends the loop.
            while ((message = reader.ReadNext()) != null)
                messages.Add(message);
            return messages;
        }

        [Fact]
        public void MBoxGivesEachMessageParsed()
        {
            // Each message starts at a From line naming the envelope sender, followed by its own
            // headers and body.
            List<MBoxMessage> messages = ReadMBox(
                "From alice@example.com Mon Jan  1 10:00:00 2024\nFrom: alice@example.com\nSubject: one\n\nFirst.\n\n"
                + "From bob@example.com Tue Jan  2 11:00:00 2024\nFrom: bob@example.com\nSubject: two\n\nSecond.\n\n"
                + "From carol@example.com Wed Jan  3 12:00:00 2024\nFrom: carol@example.com\nSubject: three\n\nThird.\n");

            Assert.Equal(new[] { "alice@example.com", "bob@example.com", "carol@example.com" }, messages.Select(x => x.EnvelopeSender));
            // Each Eml parses on its own to that message's subject, so the reader must split at
            // every separator line.
            Assert.Equal(new[] { "one", "two", "three" }, messages.Select(x => new MailBuilder().CreateFromEml(x.Eml).Subject));
            // The last message has no trailing blank line and must still be read to its end.
            Assert.Equal("Third.", new MailBuilder().CreateFromEml(messages[2].Eml).Text.Trim());
        }

        [Fact]
        public void QuotedFromLineInABodyStaysInItsMessage()
        {
            List<MBoxMessage> messages = ReadMBox(
                "From alice@example.com Mon Jan  1 10:00:00 2024\nSubject: one\n\nHello.\n>From here on.\nBye.\n");

            // The body's >From line is expected back as From. The parsed text uses CRLF line ends,
            // although the mbox used LF.
            Assert.Equal("Hello.\r\nFrom here on.\r\nBye.", new MailBuilder().CreateFromEml(messages.Single().Eml).Text.Trim());
        }

        private static IMail Mail(string from, string subject, string text)
        {
            // Training and examined mails differ only in sender, subject and body text.
            return Parse("From: " + from + "\r\nTo: me@example.com\r\nSubject: " + subject + "\r\n\r\n" + text + "\r\n");
        }

        [Fact]
        public void SpamFilterLearnsSpamAndHamThenScoresANewMessage()
        {
            ISpamFilter filter = new NaiveBayesLearn();
            // Four rounds with distinct subjects: the spam repeats words such as cheap, pills,
            // click and price, and the ham repeats project, meeting and report.
            for (int i = 0; i < 4; i++)
            {
                filter.LearnSpam(Mail("deals@pills.biz", "Cheap pills " + i, "Buy cheap pills now, click here for the best price"));
                filter.LearnHam(Mail("anna@example.com", "Meeting " + i, "The project meeting is tomorrow, please bring the report"));
            }

            // Both examined mails reuse learned words in a new order and come from new senders.
            // Spam must score above 0.9 and ham below 0.1.
            SpamResult spam = filter.Examine(Mail("promo@pills.biz", "Offer", "Click here: cheap pills at the best price"));
            SpamResult ham = filter.Examine(Mail("tom@example.com", "Notes", "Please bring the report to the project meeting"));

            Assert.True(spam.IsSpam);
            Assert.False(ham.IsSpam);
            Assert.True(spam.Probability > 0.9 && ham.Probability < 0.1);
        }
        [Fact]
        public void SpamScoreCountsEachWordOnce()
        {
            // LearnAsSpam, LearnAsHam and Analyze take word lists directly, so no mail parsing
            // takes part here.
            var filter = new NaiveBayesLearn();
            // Five rounds give pills and meeting mirror-image counts: pills is only ever spam and
            // meeting only ever ham.
            for (int i = 0; i < 5; i++)
            {
                filter.LearnAsSpam(new[] { "pills" });
                filter.LearnAsHam(new[] { "meeting" });
            }

            // A spam word among the first fifteen and an equally strong ham word after them cancel out.
            var words = new List<string> { "pills" };
            // Fourteen unseen words push meeting to sixteenth place in a list of 16.
            for (int i = 0; i < 14; i++)
                words.Add("unknown" + i);
            words.Add("meeting");

            // The probability must equal 0.5 to six decimal places.
            Assert.Equal(0.5, filter.Analyze(words).Probability, 6);
        }
    }
}
