/*
 * Builds messages with MailBuilder, renders them to EML text and parses that text back, then
 * checks the MIME tree, the encoded headers and the round trip of each field the builder set. The
 * assertions rely on part order: the mixed root holds the body before the attachments, and the
 * alternative part holds plain text before HTML.
 */
using System.IO;
using Limilabs.Mail;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;
using Xunit;

namespace Tests
{
    public class MimeRenderTests
    {
        [Fact]
        public void HtmlBodyWithAttachmentIsMixedOverAlternativeTextAndHtml()
        {
            // The attachment is read from a file in the temp folder. Its name in the message is
            // therefore the file's name, and its bytes are compared against a fresh read of that
            // file.
            string file = Path.Combine(Path.GetTempPath(), "report.txt");
            File.WriteAllText(file, "2026-12-14|Scan|400|10000\r\n");
            var builder = new MailBuilder();
            builder.From.Add(new MailBox("from@example.com", "From"));
            builder.To.Add(new MailBox("to@example.com", "To"));
            builder.Html = "<p>Remaining <b>400</b></p><table><tr><th>A</th><th>B</th></tr></table>";
            builder.AddAttachment(file);

            // Only Html is set, so the plain text part checked below is derived from the markup.
            string eml = builder.Create().RenderEml();
            IMail parsed = new MailBuilder().CreateFromEml(eml);

            var mixed = (MimeMultipart)parsed.Document.Root;
            Assert.Equal(ContentType.MultipartMixed, mixed.ContentType);
            var alternative = (MimeAlternative)mixed.Parts[0];
            Assert.Equal(ContentType.TextPlain, alternative.Parts[0].ContentType);
            // The paragraph ends in a blank line and the table cells are separated by a tab.
            // TrimEnd drops any trailing line breaks the derivation adds.
            Assert.Equal("Remaining 400\r\n\r\nA\tB", ((MimeText)alternative.Parts[0]).Text.TrimEnd());
            Assert.Equal(ContentType.TextHtml, alternative.Parts[1].ContentType);
            Assert.Equal("utf-8", alternative.Parts[1].ContentTypeHeader["charset"]);
            var attachment = (MimeData)mixed.Parts[1];
            Assert.Equal("report.txt", attachment.FileName);
            Assert.Equal(MimeDisposition.Attachment, attachment.ContentDisposition.Value);
            Assert.Equal(File.ReadAllBytes(file), attachment.Data);
            // The closing boundary must follow a line break and end with two dashes.
            Assert.Contains("\r\n--" + mixed.Boundary + "--", eml);
        }

        [Fact]
        public void NonAsciiHeadersAreEncodedWordsAndReadBack()
        {
            var builder = new MailBuilder();
            builder.From.Add(new MailBox("from@example.com", "Zażółć Gęślą"));
            builder.To.Add(new MailBox("to@example.com", "Plain Name"));
            builder.Subject = "Raport – żółć";
            builder.AddAttachment(new byte[] { 1, 2, 250 }).FileName = "dane ż.bin";

            // The subject and the non-ASCII display name are expected as whole base64 encoded
            // words in UTF-8, while the ASCII name stays a plain quoted string.
            string eml = builder.Create().RenderEml();

            Assert.Contains("Subject: =?utf-8?B?UmFwb3J0IOKAkyDFvMOzxYLEhw==?=", eml);
            Assert.Contains("From: \"=?utf-8?B?WmHFvMOzxYLEhyBHxJnFm2zEhQ==?=\" <from@example.com>", eml);
            Assert.Contains("To: \"Plain Name\" <to@example.com>", eml);
            IMail parsed = new MailBuilder().CreateFromEml(eml);
            Assert.Equal("Raport – żółć", parsed.Subject);
            Assert.Equal("Zażółć Gęślą", parsed.From[0].Name);
            var attachment = (MimeData)((MimeMultipart)parsed.Document.Root).Parts[1];
            Assert.Equal("dane ż.bin", attachment.FileName);
            // The data includes a byte above 127, and the attachment is expected to be base64
            // encoded.
            Assert.Equal(MimeEncoding.Base64, attachment.ContentTransferEncoding);

            // A new name replaces one given as an RFC 2231 parameter.
            var named = (MimeData)new MailBuilder().CreateFromEml("Content-Type: application/octet-stream; name*=utf-8''stary%20plik.bin\r\n\r\nx").Document.Root;
            // Setting FileName must overwrite the name taken from the RFC 2231 extended parameter,
            // so Name reads the new value and not the decoded old one.
            named.FileName = "nowy.bin";
            Assert.Equal("nowy.bin", named.ContentTypeHeader.Name);
        }

        [Fact]
        public void BuiltMessageRenderedAndParsedBackIsTheSame()
        {
            var builder = new MailBuilder();
            builder.From.Add(new MailBox("alice@example.com", "Alice"));
            builder.To.Add(new MailBox("bob@example.com", "Bob"));
            builder.Bcc.Add(new MailBox("hidden@example.com", "Hidden"));
            builder.ReplyTo.Add(new MailBox("replies@example.com", "Replies"));
            builder.Subject = "Report";
            builder.Html = "<p>See <img src=\"cid:chart\"></p>";
            builder.Text = "See the chart";
            MimeData chart = builder.AddVisual(new byte[] { 137, 80, 78, 71 });
            chart.ContentId = "chart";
            builder.AddAttachment(new byte[] { 1, 2, 3 }).FileName = "a.bin";
            builder.AddAttachment(new byte[] { 4, 5 }).FileName = "b.bin";
            // After parsing, this is expected to show as Priority urgent, Importance high and
            // X-Priority 1.
            builder.PriorityHigh();
            builder.AddCustomHeader("X-Tracking", "42");
            // The parsed notification target is expected to be the From address.
            builder.RequestReadReceipt();
            IMail built = builder.Create();

            IMail parsed = new MailBuilder().CreateFromEml(built.RenderEml());

            Assert.Equal(built.Subject, parsed.Subject);
            Assert.Equal(built.MessageID, parsed.MessageID);
            // Bcc is checked after parsing, so rendering must keep the Bcc header in the EML.
            Assert.Equal("hidden@example.com", ((MailBox)parsed.Bcc[0]).Address);
            Assert.Equal("replies@example.com", ((MailBox)parsed.ReplyTo[0]).Address);
            Assert.Equal(MimePriority.Urgent, parsed.Priority);
            Assert.Equal(MimeImportance.High, parsed.Importance);
            Assert.Equal(1, parsed.XPriority);
            Assert.Equal("42", parsed.Headers["X-Tracking"]);
            Assert.Equal("alice@example.com", parsed.NotificationTo[0].Address);
            Assert.Equal("See the chart", parsed.Text);
            Assert.Equal(builder.Html, parsed.Html);
            // The visual is looked up by the Content-ID set on it, and the HTML with its cid
            // reference must come back unchanged.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, parsed.Visuals["chart"].Data);
            Assert.Equal(new[] { "a.bin", "b.bin" }, parsed.NonVisuals.ToList().ConvertAll(x => x.FileName));
            Assert.Equal(new byte[] { 4, 5 }, parsed.NonVisuals[1].Data);
        }
    }
}
