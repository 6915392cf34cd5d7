/*
 * Tests text extraction and HTML saving on messages that Parse builds as one multipart/related
 * eml. Each holds a body part of the given type, an inline PNG visual with Content-ID logo@x, a
 * PDF attachment with Content-ID doc@x, and an optional extra part. The HTML tests write into the
 * temporary folder and delete what they wrote.
 */
using System;
using System.IO;
using Limilabs.Mail;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;
using Xunit;

namespace Tests
{
    public class ExtractTests
    {
        private const string Png = "iVBORw0KGgo=";

        /// <summary>
        /// extraPart is inserted right before the closing --b1--, so it must start with its own
        /// --b1 delimiter line and end with CRLF.
        /// </summary>
        private static IMail Parse(string contentType, string body, string extraPart = "")
        {
            string eml = "From: a@example.com\r\nSubject: Report\r\nMIME-Version: 1.0\r\n"
                + "Content-Type: multipart/related; boundary=\"b1\"\r\n\r\n"
                + "--b1\r\nContent-Type: " + contentType + "; charset=utf-8\r\n\r\n" + body + "\r\n"
                + "--b1\r\nContent-Type: image/png\r\nContent-ID: <logo@x>\r\nContent-Disposition: inline; filename=\"logo.png\"\r\n"
                + "Content-Transfer-Encoding: base64\r\n\r\n" + Png + "\r\n"
                + "--b1\r\nContent-Type: application/pdf\r\nContent-ID: <doc@x>\r\nContent-Disposition: attachment; filename=\"doc.pdf\"\r\n"
                + "Content-Transfer-Encoding: base64\r\n\r\nJVBERg==\r\n"
                + extraPart + "--b1--\r\n";
            return new MailBuilder().CreateFromEml(eml);
        }

        [Fact]
        public void HtmlOnlyMessageGivesPlainText()
        {
            IMail mail = Parse("text/html", "<html><head><style>p{color:red}</style></head><body>"
                + "<script>alert(1)</script><p>Fish &amp; chips</p>one<br>two"
                + "<table><tr><td>A</td><td>B</td></tr></table></body></html>");

            Assert.False(mail.IsText);
            // Style and script content are dropped, &amp; is decoded, p and br give line breaks,
            // and table cells are joined by a tab after a blank line.
            Assert.Equal("Fish & chips\r\none\r\ntwo\r\n\r\nA\tB", mail.GetBodyAsText(false));
        }

        [Fact]
        public void MessageSavedAsHtmlEmbedsOrSavesItsInlineImage()
        {
            IMail mail = Parse("text/html", "<p><img src=\"cid:logo@x\"></p>");
            string dir = Path.Combine(Path.GetTempPath(), "extract-" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(dir, "mail.html");

            // true embeds the visual as a data URI; false, on the next line, writes it as logo.png
            // beside the HTML file and links it by that name.
            mail.SaveAsHtml(file, true);
            Assert.Equal("<p><img src=\"data:image/png;base64," + Png + "\"></p>", File.ReadAllText(file));

            mail.SaveAsHtml(file, false);
            Assert.Equal("<p><img src=\"logo.png\"></p>", File.ReadAllText(file));
            Assert.Equal(Convert.FromBase64String(Png), File.ReadAllBytes(Path.Combine(dir, "logo.png")));
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// An unknown cid stays as written, text after ? does not stop the logo from matching, and
        /// an attachment's Content-ID is embedded like a visual.
        /// </summary>
        [Theory]
        [InlineData("cid:none@x", "cid:none@x")]
        [InlineData("cid:logo@x?v=1", "data:image/png;base64," + Png)]
        [InlineData("cid:doc@x", "data:application/pdf;base64,JVBERg==")]
        public void CidsAreReplacedByTheVisualOrAttachmentTheyName(string src, string expected)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".html");
            Parse("text/html", "<img src=\"" + src + "\">").SaveAsHtml(file, true);
            Assert.Equal("<img src=\"" + expected + "\">", File.ReadAllText(file));
            File.Delete(file);
        }

        [Fact]
        public void TextBodyIsSavedAsEncodedHtml()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".html");
            Parse("text/plain", "a < b\r\nc").SaveAsHtml(file, true);
            // The plain body is HTML-encoded, and each CRLF gets a br tag before it.
            Assert.Equal("a &lt; b<br />\r\nc", File.ReadAllText(file));
            File.Delete(file);
        }

        [Fact]
        public void CleanupAppendsTheTextOfHtmlVisuals()
        {
            IMail mail = Parse("text/html", "<p>Main</p>",
                "--b1\r\nContent-Type: text/html; charset=utf-8\r\nContent-Disposition: inline\r\n\r\n<b>More</b>\r\n");

            Assert.Equal("Main", mail.GetBodyAsText(false));
            // Only with true is the text of the extra inline HTML part appended, with no
            // separator.
            Assert.Equal("MainMore", mail.GetBodyAsText(true));
        }

        [Theory]
        [InlineData(@"{\rtf1\ansi{\fonttbl{\f0 Arial;}}{\*\generator W;}\f0 Hello\par World}", "Hello\r\nWorld")]
        [InlineData(@"{\rtf1\ansi\ansicpg1250 Za\'bf\'f3\'b3\'e6\tab x}", "Zażółć\tx")]
        [InlineData(@"{\rtf1\uc1 \u8364\'3f and \{\}\\}", "€ and {}\\")]
        public void RtfBodyGivesPlainText(string rtf, string expected)
        {
            Assert.Equal(expected, Parse("text/rtf", rtf).GetBodyAsText(false));
        }
    }
}
