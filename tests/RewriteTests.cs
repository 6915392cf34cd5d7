/*
 * Checks building, parsing and rewriting of mail. CreateBuilder gives a fresh message with HTML,
 * an inline image and two attachments. The tests render it to EML, parse, change and render it
 * again, so every assertion sees what a round trip actually produces. Rewriting covers turning a
 * parsed mail back into a builder, removing or replacing attachments, and carrying headers onto a
 * new part. One test also sends the message through a scripted SMTP server.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Limilabs.Mail;
using Limilabs.Mail.Fluent;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;
using Xunit;

namespace Tests
{
    public class RewriteTests
    {
        /// <summary>
        /// Four bytes used as the inline image's data, compared byte for byte after round trips.
        /// </summary>
        private static readonly byte[] Image = { 0x89, 0x50, 0x4E, 0x47 };
        private static readonly DateTime Sent = new DateTime(2026, 3, 4, 10, 20, 30);

        /// <summary>
        /// Built anew on each call because tests change what they get. The HTML refers to the
        /// inline image by the content id logo.
        /// </summary>
        private static MailBuilder CreateBuilder()
        {
            var builder = new MailBuilder { Subject = "Quarterly report", Date = Sent, MessageID = "r1@example.com" };
            builder.From.Add(new MailBox("from@example.com", "From"));
            builder.To.Add(new MailBox("to@example.com", "To"));
            builder.Cc.Add(new MailBox("cc@example.com"));
            builder.Html = "<p>See <img src=\"cid:logo\"/></p>";
            builder.AddCustomHeader("X-Custom", "kept");
            MimeData visual = builder.AddVisual(Image);
            visual.ContentId = "logo";
            visual.FileName = "logo.png";
            builder.AddAttachment(new byte[] { 1, 2, 3 }).FileName = "a.bin";
            builder.AddAttachment(new byte[] { 4, 5 }).FileName = "b.bin";
            return builder;
        }

        private static IMail Parse(string eml)
        {
            return new MailBuilder().CreateFromEml(eml);
        }

        private static IMail Rendered(IMail mail)
        {
            // Judges a change by its rendered form rather than by the in-memory object.
            return Parse(mail.RenderEml());
        }

        private static string[] Names(IMail mail)
        {
            // Sorted so assertions do not depend on part order. The inline image appears among
            // Attachments too, as the expected lists show.
            return mail.Attachments.Select(x => x.FileName).OrderBy(x => x).ToArray();
        }

        private static int Count(string eml, string header)
        {
            // Multiline makes ^ match at every line start, so this counts header lines that begin
            // with the name; a result of 1 means the header appears once.
            return Regex.Matches(eml, "^" + header + ":", RegexOptions.Multiline).Count;
        }

        [Fact]
        public void FluentMailBuildsWhatMailBuilderBuildsAndSendsItOverSmtp()
        {
            IFluentMail fluent = new FluentMail(new MailBuilder())
                .Subject("Quarterly report").Date(Sent).MessageID("r1@example.com")
                .From(new MailBox("from@example.com", "From")).To(new MailBox("to@example.com", "To")).Cc("cc@example.com")
                .Html("<p>See <img src=\"cid:logo\"/></p>").AddCustomHeader("X-Custom", "kept")
                .AddVisual(Image).SetContentId("logo").SetFileName("logo.png")
                .AddAttachment(new byte[] { 1, 2, 3 }).SetFileName("a.bin")
                .AddAttachment(new byte[] { 4, 5 }).SetFileName("b.bin");

            // Boundaries can differ between two renderings, so each one is replaced by B before
            // comparing. That covers a boundary after boundary= with an optional quote and one
            // after CRLF and two hyphens; for example, CRLF--abc-- becomes CRLF--B.
            string boundaries = "(boundary=\"?|\r\n--)[^\"\r\n;]+";
            Assert.Equal(Regex.Replace(CreateBuilder().Create().RenderEml(), boundaries, "$1B"),
                Regex.Replace(fluent.Create().RenderEml(), boundaries, "$1B"));

            using (var server = new SmtpServer { Extensions = { "AUTH LOGIN" } })
            {
                fluent.UsingNewSmtp("127.0.0.1").OnPort(server.Port).WithCredentials("user", "secret").Send();

                // The AUTH LOGIN extension lets the client log in. The recorded LOGIN, the RCPT
                // for the Cc address and a final QUIT show the fluent send completed the whole
                // session.
                Assert.Equal(new[] { "LOGIN" }, server.Logins);
                Assert.Contains("RCPT TO:<cc@example.com>", server.Commands);
                Assert.Equal("QUIT", server.Commands.Last());
                IMail sent = Parse(server.Messages[0]);
                Assert.Equal("Quarterly report", sent.Subject);
                Assert.Equal(new[] { "a.bin", "b.bin", "logo.png" }, Names(sent));
            }
        }

        [Fact]
        public void ParsedMailTurnedIntoABuilderKeepsHeadersPartsAndAttachments()
        {
            MailBuilder source = CreateBuilder();
            source.ReplyTo.Add(new MailBox("reply@example.com"));
            source.AddCustomHeader("Received", "from relay by mx; Wed, 4 Mar 2026 10:20:31 +0100");
            source.EnvelopeTo = "to@example.com";
            source.XEnvelopeFrom = "bounce@example.com";
            // Reply-To, a Received header and the two envelope headers are added so the parsed
            // mail carries headers beyond those CreateBuilder sets.
            IMail parsed = Parse(source.Create().RenderEml());

            MailBuilder edit = parsed.ToMailBuilder();
            edit.Subject = "Edited";
            string eml = edit.Create().RenderEml();
            IMail again = Parse(eml);

            Assert.Equal("Edited", again.Subject);
            Assert.Equal(Sent, again.Date);
            Assert.Equal("r1@example.com", again.MessageID);
            Assert.Equal("From", again.From[0].Name);
            Assert.Equal(new[] { "to@example.com", "cc@example.com", "reply@example.com" },
                new[] { again.To[0], again.Cc[0], again.ReplyTo[0] }.Select(x => ((MailBox)x).Address));
            // A count of exactly 1 catches a header that is both copied from the parsed mail and
            // written again by the builder.
            foreach (string header in new[] { "Date", "Message-ID", "MIME-Version", "Received", "X-Custom", "Envelope-To", "X-Envelope-From" })
                Assert.Equal(1, Count(eml, header));
            Assert.Equal("bounce@example.com", again.Headers["X-Envelope-From"]);
            Assert.Equal(parsed.Text, again.Text);
            Assert.Equal("<p>See <img src=\"cid:logo\"/></p>", again.Html);
            Assert.Equal(Image, again.Visuals["logo"].Data);
            Assert.Equal(new byte[] { 1, 2, 3 }, again.NonVisuals.Find(x => x.FileName == "a.bin").Data);
            Assert.Equal(new[] { "a.bin", "b.bin", "logo.png" }, Names(again));
        }

        [Fact]
        public void RemoverReplacerAndAutomaticHeadersRewriteAParsedMail()
        {
            IMail removed = Parse(CreateBuilder().Create().RenderEml());
            removed.RemoveAttachments(new AttachmentRemoverConfiguration { ShouldRemove = x => x.FileName == "a.bin" });
            IMail read = Rendered(removed);
            Assert.Equal(new[] { "b.bin", "logo.png" }, Names(read));
            Assert.Equal("Quarterly report", read.Subject);

            IMail replaced = Parse(CreateBuilder().Create().RenderEml());
            // ReplaceVisuals false leaves the inline image alone. Each non-visual attachment
            // becomes a text part named with .txt added, whose default text names the file and its
            // size, such as 2 bytes for b.bin.
            replaced.ReplaceAttachments(new AttachmentReplacerConfiguration { ReplaceVisuals = false });
            read = Rendered(replaced);
            Assert.Equal(new[] { "a.bin.txt", "b.bin.txt", "logo.png" }, Names(read));
            Assert.Equal("The attachment b.bin (2 bytes) was removed.", ((MimeText)read.NonVisuals[1]).Text);
            Assert.Equal(replaced.Html, read.Html);
            Assert.Equal(replaced.Text, read.Text);

            MimeText part = new MimeFactory().CreateMimeText("new body");
            part.Headers.Add("Subject", "stale");
            // After this call the rendered part reads back with the mail's subject rather than its
            // own stale one. It also carries the custom header and the date, and it keeps its own
            // text/plain body.
            read.RemoveAutomaticHeaders(part);
            var rendered = new StringBuilder();
            part.Render(rendered);
            IMail moved = Parse(rendered.ToString());
            Assert.Equal("Quarterly report", moved.Subject);
            Assert.Equal("kept", moved.Headers["X-Custom"]);
            Assert.Equal(Sent, moved.Date);
            Assert.Equal(ContentType.TextPlain, moved.Document.Root.ContentType);
            Assert.Equal("new body", moved.Text);
        }

        [Theory]
        [InlineData(false, true, "multipart/related", "logo.png")]
        [InlineData(true, false, "multipart/mixed", "a.bin b.bin")]
        [InlineData(true, true, "multipart/alternative", "")]
        public void RemoverKeepsTheKindsSwitchedOffAndCollapsesMultipartsLeftWithOnePart(
            bool visuals, bool nonVisuals, string root, string kept)
        {
            IMail mail = Parse(CreateBuilder().Create().RenderEml());
            // The three cases trace as follows. Removing only non-visuals leaves the HTML and
            // inline image under multipart/related. Removing only visuals leaves multipart/mixed
            // with a.bin and b.bin. Removing both leaves just the multipart/alternative bodies.
            // The HTML is unchanged in every case, even when the image it points to is gone.
            mail.RemoveAttachments(new AttachmentRemoverConfiguration { RemoveVisuals = visuals, RemoveNonVisuals = nonVisuals });
            IMail read = Rendered(mail);

            Assert.Equal(root, read.Document.Root.ContentType.ToString());
            Assert.Equal(kept, string.Join(" ", Names(read)));
            Assert.Equal("Quarterly report", read.Subject);
            Assert.Equal("r1@example.com", read.MessageID);
            Assert.Equal("<p>See <img src=\"cid:logo\"/></p>", read.Html);
        }

        [Theory]
        [InlineData("multipart/mixed; boundary=b", "--b\r\nContent-Type: application/pdf; name=x.pdf\r\n\r\nPDF\r\n--b\r\nContent-Type: image/png\r\nContent-Disposition: attachment\r\n\r\nPNG\r\n--b--\r\n")]
        [InlineData("application/pdf; name=x.pdf", "PDF\r\n")]
        public void RemovingEveryPartLeavesAnEmptyTextBodyUnderTheMessageHeaders(string contentType, string body)
        {
            // The first input has two attachments, the second one marked only by
            // Content-Disposition. The second input is a message whose root is itself a PDF.
            IMail mail = Parse("Subject: Scan\r\nFrom: a@example.com\r\nX-Scanner: 7\r\nMIME-Version: 1.0\r\nContent-Type: " + contentType + "\r\n\r\n" + body);
            // The default configuration removes every part in both inputs. That leaves an empty
            // text/plain root that still carries Subject, X-Scanner and a single MIME-Version.
            mail.RemoveAttachments(new AttachmentRemoverConfiguration());
            string eml = mail.RenderEml();
            IMail read = Parse(eml);

            Assert.Equal(ContentType.TextPlain, read.Document.Root.ContentType);
            Assert.Empty(read.Attachments);
            Assert.Equal("", read.Text);
            Assert.Equal("Scan", read.Subject);
            Assert.Equal("7", read.Headers["X-Scanner"]);
            Assert.Equal(1, Count(eml, "MIME-Version"));
        }

        [Theory]
        [InlineData("a.bin", "Removed \\[[FileName]\\] [Tag]", "Removed [a.bin] 3 bytes")]
        [InlineData(null, "unused", "No name: 3 bytes")]
        public void ReplacerFillsTheTemplateForTheNameAndEscapesBrackets(string fileName, string template, string expected)
        {
            var builder = new MailBuilder { Text = "body" };
            builder.AddAttachment(new byte[] { 1, 2, 3 }).FileName = fileName;
            IMail mail = Parse(builder.Create().RenderEml());
            // Bracketed placeholders are filled, and a backslash before a bracket makes it
            // literal: Removed \[[FileName]\] [Tag] becomes Removed [a.bin] 3 bytes, with Tag
            // computed from the 3-byte data. With no file name, NoFileNameTemplate is used
            // instead, and [Size] gives 3.
            mail.ReplaceAttachments(new AttachmentReplacerConfiguration
            {
                Template = template,
                NoFileNameTemplate = "No name: [Size] bytes",
                Tag = x => x.Data.Length + " bytes",
            });
            IMail read = Rendered(mail);

            Assert.Equal("body", read.Text);
            Assert.Equal(expected, ((MimeText)read.NonVisuals[0]).Text);
            // The replacement part is named after the original with .txt added, and it stays
            // unnamed when the original had no name.
            Assert.Equal(fileName == null ? null : fileName + ".txt", read.NonVisuals[0].FileName);
        }
    }
}
