/*
 * Parses EML text, given inline or read from the Data folder beside the test binaries, and checks
 * what the parsed IMail gives: decoded headers, address lists, dates in UTC, text, HTML, visuals,
 * attachments, calendar and read-receipt parts. The Describe helpers turn an address list into one
 * comparable string. Utc builds expected instants in one fixed month, so each date case names only
 * its day, hour and minute. Many theories feed malformed input and expect it to be kept as
 * written, mended or dropped rather than thrown on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Limilabs.Mail;
using Limilabs.Mail.Appointments;
using Limilabs.Mail.Headers;
using Xunit;

namespace Tests
{
    public class ParseTests
    {
        static IMail Eml(string text) => new MailBuilder().CreateFromEml(text);

        static IMail EmlFile(string name) =>
            new MailBuilder().CreateFromEmlFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name));

        static string Describe(IEnumerable<MailAddress> list) => string.Join(" | ", list.Select(Describe));

        /// <summary>
        /// A group prints as its name, a colon and its members. Anything else is cast to MailBox
        /// and prints its name, if any, then the address in angle brackets, so a nameless mailbox
        /// gives only the bracketed address.
        /// </summary>
        static string Describe(MailAddress address) => address is MailGroup group
            ? group.Name + ": " + string.Join(", ", group.Addresses.Select(Describe)) + ";"
            : (address.Name == null ? "" : address.Name + " ") + "<" + ((MailBox)address).Address + ">";

        /// <summary>
        /// Parsed dates are converted to UTC before comparing, so what is checked is the offset the
        /// header gives. For example, 10:30 at -0500 becomes 15:30.
        /// </summary>
        static DateTime Utc(int day, int hour, int minute) => new DateTime(2026, 12, day, hour, minute, 0, DateTimeKind.Utc);

        [Fact]
        public void ParsedMessagesGiveTheirHeadersBodiesAndAttachments()
        {
            IMail plain = Eml("From: =?ISO-8859-2?Q?Pawe=B3_Zi=EAba?= <pawel@example.com>\r\n" +
                "To: \"Smith, John\" <john@example.com>, jane@example.com\r\nCc: =?UTF-8?B?Wm/Dqw==?= <zoe@example.com>\r\n" +
                "Subject: =?UTF-8?B?WmHFvMOzxYLEhyBnxJnFm2zEhSBqYcW6xYQ=?=\r\nDate: Tue, 15 Dec 2026 10:30:00 -0500\r\n" +
                "Message-ID: <plain.1@example.com>\r\nX-Custom: custom value\r\n" +
                "Content-Type: text/plain; charset=utf-8\r\nContent-Transfer-Encoding: base64\r\n\r\nVHJlxZvEhyB3aWFkb21vxZtjaQ0K\r\n");
            Assert.Equal("Zażółć gęślą jaźń", plain.Subject);
            Assert.Equal("Paweł Zięba <pawel@example.com>", Describe(plain.From));
            Assert.Equal("Smith, John <john@example.com> | <jane@example.com>", Describe(plain.To));
            Assert.Equal("Zoë <zoe@example.com>", Describe(plain.Cc));
            Assert.Equal(Utc(15, 15, 30), plain.Date.Value.ToUniversalTime());
            Assert.Equal("plain.1@example.com", plain.MessageID);
            Assert.Equal("custom value", plain.Headers["X-Custom"]);
            Assert.Equal("Treść wiadomości\r\n", plain.Text);
            Assert.False(plain.IsHtml);
            Assert.Empty(plain.Attachments);

            IMail related = EmlFile("related.eml");
            Assert.Equal("Sprawozdanie żółw", related.Subject);
            Assert.Equal("Smith, John <john@example.com>", Describe(related.From));
            Assert.Equal(Utc(16, 8, 0), related.Date.Value.ToUniversalTime());
            Assert.Equal("<p>Cześć, <img src=\"cid:logo@x\"></p>", related.Html);
            Assert.False(related.IsText);
            var image = related.Visuals.Single();
            Assert.Equal(new[] { "logo.png", "logo@x" }, new[] { image.FileName, image.ContentId });
            // The image's 37 bytes run 0, 7, 14 up to 36 × 7 = 252, so none wraps when cast to
            // byte.
            Assert.Equal(Enumerable.Range(0, 37).Select(i => (byte)(i * 7)).ToArray(), image.Data);

            IMail mixed = EmlFile("mixed.eml");
            Assert.Equal("Zażółć gęślą jaźń", mixed.Subject);
            Assert.Equal("Zoë <zoe@example.com>", Describe(mixed.From));
            Assert.Equal("<ann@example.com>", Describe(mixed.To));
            Assert.Equal("Bob B. <bob@example.com> | <carl@example.com>", Describe(mixed.Cc));
            Assert.Equal(Utc(17, 22, 15), mixed.Date.Value.ToUniversalTime());
            Assert.Equal("mixed.1@example.com", mixed.MessageID);
            Assert.Equal("one", mixed.Headers["X-Custom"]);
            Assert.Equal("Treść długa, z miękkim złamaniem.", mixed.Text);
            Assert.Equal(new[] { "data.bin", "żółw.txt" }, mixed.Attachments.Select(a => a.FileName));
            Assert.Equal(image.Data, mixed.Attachments[0].Data);
            Assert.Equal("Treść wiadomości\r\n", System.Text.Encoding.UTF8.GetString(mixed.Attachments[1].Data));
            Assert.Equal(2, mixed.NonVisuals.Count);

            // Without a Content-Type the body is read as plain text.
            IMail untyped = Eml("From: a@example.com\r\nSubject: no type\r\n\r\nJust text.\r\n");
            Assert.True(untyped.IsText);
            Assert.Equal("Just text.\r\n", untyped.Text);
            Assert.Empty(untyped.Attachments);
        }

        [Theory]
        [InlineData("", "logo.png", "")]
        [InlineData("Content-Disposition: attachment\r\n", "", "logo.png")]
        public void PartsNamedByAContentIdAreVisualsUnlessMarkedAsAttachments(string disposition, string visuals, string nonVisuals)
        {
            // The image part has a Content-ID that the HTML references. Adding
            // Content-Disposition: attachment moves it from Visuals to NonVisuals.
            IMail mail = Eml("Content-Type: multipart/related; boundary=r\r\n\r\n--r\r\nContent-Type: text/html\r\n\r\n<img src=\"cid:logo@x\">\r\n" +
                "--r\r\nContent-Type: image/png; name=logo.png\r\nContent-ID: <logo@x>\r\n" + disposition +
                "Content-Transfer-Encoding: base64\r\n\r\nAQID\r\n--r--\r\n");
            Assert.Equal(visuals, string.Join(",", mail.Visuals.Select(v => v.FileName)));
            Assert.Equal(nonVisuals, string.Join(",", mail.NonVisuals.Select(v => v.FileName)));
        }

        /// <summary>
        /// Unfolding removes only the line break and keeps the whitespace after it, so the tab and
        /// the two spaces stay. Encoded words split by folding join with no space, and the
        /// underscore supplies the space. A bare LF also folds.
        /// </summary>
        [Theory]
        [InlineData("Subject: a long\r\n\tfolded  subject\r\n  here", "a long\tfolded  subject  here")]
        [InlineData("Subject: =?UTF-8?B?WmHFvMOzxYLEhw==?=\r\n =?UTF-8?Q?_g=C4=99=C5=9Bl=C4=85?=", "Zażółć gęślą")]
        [InlineData("Subject: lf\n folded", "lf folded")]
        public void FoldedHeaderLinesAreUnfolded(string header, string subject)
        {
            Assert.Equal(subject, Eml(header + "\r\nX-Next: 1\r\n\r\nx").Subject);
        }

        [Fact]
        public void LongEncodedHeadersAreWrittenAsWholeHeaderLinesAndReadBack()
        {
            string text = string.Join(" ", Enumerable.Repeat("Zażółć gęślą jaźń", 5));
            var builder = new MailBuilder { Subject = text, Text = "x" };
            builder.From.Add(new MailBox("from@example.com", text));

            string eml = builder.Create().RenderEml();

            // Each line of the header block must start with a field name and a colon, or with a
            // space or tab. A long encoded value must therefore be folded and never spill onto a
            // line of its own.
            foreach (string line in eml.Substring(0, eml.IndexOf("\r\n\r\n")).Split(new[] { "\r\n" }, StringSplitOptions.None))
                Assert.Matches(new Regex(@"^([!-9;-~]+:|[ \t])"), line);
            IMail parsed = Eml(eml);
            Assert.Equal(text, parsed.Subject);
            Assert.Equal(text, parsed.From[0].Name);
        }

        /// <summary>
        /// Encoded words separated only by whitespace join without it, while whitespace next to
        /// plain text stays. An unknown charset still yields its text. An unterminated word or an
        /// unknown encoding letter is kept as written.
        /// </summary>
        [Theory]
        [InlineData("=?UTF-8?B?WmHFvMOzxYLEhw==?=", "Zażółć")]
        [InlineData("=?iso-8859-2?q?Za=BF=F3=B3=E6_g=EA=B6l=B1?=", "Zażółć gęślą")]
        [InlineData("=?UTF-8?Q?a?= =?UTF-8?Q?b?= c =?UTF-8?Q?d?=", "ab c d")]
        [InlineData("=?x-unknown?Q?abc?=", "abc")]
        [InlineData("=?UTF-8?Q?abc", "=?UTF-8?Q?abc")]
        [InlineData("=?UTF-8?X?abc?= tail", "=?UTF-8?X?abc?= tail")]
        public void EncodedWordsAreDecoded(string value, string subject)
        {
            Assert.Equal(subject, Eml("Subject: " + value + "\r\n\r\nx").Subject);
        }

        [Fact]
        public void AnEncodedWordWithBadBase64IsAMailException()
        {
            // Decoding directly, bad base64 in a B word throws MailException instead of being kept
            // as written.
            Assert.Throws<MailException>(() => HeaderCoding.Decode("=?UTF-8?B?not base64!?="));
        }

        /// <summary>
        /// An empty group prints as its name and " ;". A comma after a group's semicolon starts a
        /// top-level address. Escaped quotes in a name are undone. The domain is lowercased while
        /// the local part keeps its case. An encoded word inside quotes is decoded, and a folded
        /// list is unfolded.
        /// </summary>
        [Theory]
        [InlineData("undisclosed-recipients:;", "undisclosed-recipients: ;")]
        [InlineData("Team: ann@example.com, \"Bob, B.\" <bob@example.com>;, x@example.com",
            "Team: <ann@example.com>, Bob, B. <bob@example.com>; | <x@example.com>")]
        [InlineData("\"Q \\\"x\\\" y\" <q@example.com>, John Smith <JS@Example.COM>", "Q \"x\" y <q@example.com> | John Smith <JS@example.com>")]
        [InlineData("\"=?ISO-8859-2?Q?Pawe=B3?=\" <p@example.com>,\r\n jane@example.com", "Paweł <p@example.com> | <jane@example.com>")]
        public void AddressListsKeepGroupsAndQuotedNames(string value, string expected)
        {
            Assert.Equal(expected, Describe(Eml("To: " + value + "\r\n\r\nx").To));
        }

        /// <summary>
        /// Worked cases: 08:00 at +0100 is 07:00 UTC, and 08:00 at -0530 is 13:30. The weekday and
        /// the seconds may be missing. An unparsable value or day 32 leaves Date null, while the
        /// raw header stays readable.
        /// </summary>
        [Theory]
        [InlineData("Wed, 16 Dec 2026 08:00:00 +0100", 16, 7, 0)]
        [InlineData("16 Dec 2026 08:00:00 -0530", 16, 13, 30)]
        [InlineData("Wed, 16 Dec 2026 08:00:00 GMT", 16, 8, 0)]
        [InlineData("Sun, 6 Dec 2026 08:00 -0500", 6, 13, 0)]
        [InlineData("not a date", 0, 0, 0)]
        [InlineData("Thu, 32 Dec 2026 08:00:00 +0000", 0, 0, 0)]
        public void DatesAreReadWithTheirZone(string value, int day, int hour, int minute)
        {
            IMail mail = Eml("Date: " + value + "\r\n\r\nx");
            if (day == 0)
            {
                Assert.Null(mail.Date);
                Assert.Equal(value, mail.Headers["Date"]);
            }
            else
                Assert.Equal(Utc(day, hour, minute), mail.Date.Value.ToUniversalTime());
        }

        [Fact]
        public void TheZoneNamesOfRfc5322HaveTheirOffsetsWhateverTheCulture()
        {
            // Offsets are hours east of UTC, so the expected hour is 12 minus the offset. For
            // example, 12:00 PST at -8 gives 20:00.
            var zones = new Dictionary<string, int> { ["UT"] = 0, ["GMT"] = 0, ["Z"] = 0, ["EST"] = -5, ["EDT"] = -4,
                ["CST"] = -6, ["CDT"] = -5, ["MST"] = -7, ["MDT"] = -6, ["PST"] = -8, ["PDT"] = -7 };
            foreach (var zone in zones)
                Assert.Equal(Utc(16, 12 - zone.Value, 0), Eml("Date: Wed, 16 Dec 2026 12:00:00 " + zone.Key + "\r\n\r\nx").Date.Value.ToUniversalTime());

            CultureInfo culture = CultureInfo.CurrentCulture;
            // The date must parse the same under a culture whose default calendar is not
            // Gregorian. The finally block restores the culture for later tests.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                Assert.Equal(Utc(16, 20, 0), Eml("Date: Wed, 16 Dec 2026 12:00:00 PST\r\n\r\nx").Date.Value.ToUniversalTime());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData("--b--\r\nepilogue\r\n")]
        [InlineData("")]
        public void MultipartPartsAreReadWithOrWithoutTheClosingBoundary(string end)
        {
            // The preamble and epilogue are not body text. Without a closing boundary the last
            // part runs to the end of the input.
            IMail mail = Eml("Content-Type: multipart/mixed; boundary=\"b\"\r\n\r\npreamble\r\n--b\r\nContent-Type: text/plain\r\n\r\nfirst\r\n" +
                "--b\r\nContent-Type: application/octet-stream\r\nContent-Disposition: attachment; filename=a.bin\r\n" +
                "Content-Transfer-Encoding: base64\r\n\r\nAQID\r\n" + end);
            Assert.Equal("first", mail.Text);
            Assert.Equal(new byte[] { 1, 2, 3 }, mail.Attachments.Single().Data);
        }

        /// <summary>
        /// An equals sign at a line end is a soft break and is dropped with its CRLF or bare LF,
        /// even between the bytes of one UTF-8 character. =20 and =3D give a space and an equals
        /// sign, and a final lone = is dropped. Pairs that are not hex digits are kept as written.
        /// </summary>
        [Theory]
        [InlineData("ab=\r\ncd", "abcd")]
        [InlineData("=C5=\r\n=BC=C3=B3", "żó")]
        [InlineData("x=20\r\n=3D end=", "x \r\n= end")]
        [InlineData("ab=\ncd", "abcd")]
        [InlineData("a=ZZb=4x", "a=ZZb=4x")]
        public void QuotedPrintableSoftBreaksJoinLines(string body, string text)
        {
            Assert.Equal(text, Eml("Content-Type: text/plain; charset=utf-8\r\nContent-Transfer-Encoding: quoted-printable\r\n\r\n" + body).Text);
        }

        /// <summary>
        /// Missing padding is added, extra padding and line breaks are ignored, and the stray
        /// character in the last case leaves only the three bytes of the first full group.
        /// </summary>
        [Theory]
        [InlineData("AQIDBA", "01-02-03-04")]
        [InlineData("AQIDBA===", "01-02-03-04")]
        [InlineData("AQID\r\nBA==\r\n", "01-02-03-04")]
        [InlineData("AQID\r\nBA*=\r\n", "01-02-03")]
        public void Base64BodiesMendTheirPadding(string body, string bytes)
        {
            IMail mail = Eml("Content-Type: application/octet-stream\r\nContent-Disposition: attachment; filename=a\r\n" +
                "Content-Transfer-Encoding: base64\r\n\r\n" + body);
            Assert.Equal(bytes, BitConverter.ToString(mail.Attachments.Single().Data));
        }

        /// <summary>
        /// The text always stays as written. A begin line with a mode and a name, followed by data
        /// and an end line, adds an attachment. There is none without an end line, or when begin is
        /// not at the start of a line.
        /// </summary>
        [Theory]
        [InlineData("hi\r\nbegin 644 a.txt\r\n#86)C\r\n`\r\nend\r\nbye", "a.txt:61-62-63")]
        [InlineData("hi\r\nbegin 644 a.txt\r\n#86)C\r\nbye", "")]
        [InlineData("let us begin\r\nend", "")]
        public void UuencodedFilesInATextBecomeAttachments(string body, string attachments)
        {
            IMail mail = Eml("Content-Type: text/plain\r\n\r\n" + body);
            Assert.Equal(body, mail.Text);
            Assert.Equal(attachments, string.Join(",", mail.Attachments.Select(a => a.FileName + ":" + BitConverter.ToString(a.Data))));
        }

        [Fact]
        public void AnAppleSinglePartGivesItsDataForkUnderItsRealName()
        {
            // The expected name and content come from inside the decoded data and not from the
            // filename parameter.
            IMail mail = Eml("Content-Type: multipart/mixed; boundary=b\r\n\r\n--b\r\nContent-Type: text/plain\r\n\r\nhi\r\n" +
                "--b\r\nContent-Type: application/applefile\r\nContent-Disposition: attachment; filename=x.as\r\nContent-Transfer-Encoding: base64\r\n\r\n" +
                "AAUWAAACAAAAAAAAAAAAAAAAAAAAAAAAAAIAAAADAAAAMgAAAAUAAAABAAAANwAAAApyLnR4dGhlbGxvIGZvcms=\r\n--b--\r\n");
            var file = mail.Attachments.Single();
            Assert.Equal("r.txt", file.FileName);
            Assert.Equal("hello fork", System.Text.Encoding.ASCII.GetString(file.Data));
        }

        [Fact]
        public void AnApplicationRtfBodyIsTheMailsRtf()
        {
            IMail mail = Eml("Content-Type: application/rtf\r\n\r\n{\\rtf1\\ansi Hello\\par World}");
            Assert.True(mail.IsRtf);
            // GetBodyAsText(false) turns the RTF into plain text, with \par becoming a line break.
            Assert.Equal("Hello\r\nWorld", mail.GetBodyAsText(false));
        }

        [Fact]
        public void AnEmailAlarmsAttendeeIsNoAttendeeOfTheEvent()
        {
            IMail mail = Eml("Content-Type: text/calendar; method=REQUEST\r\n\r\nBEGIN:VCALENDAR\r\nMETHOD:REQUEST\r\nBEGIN:VEVENT\r\n" +
                "ORGANIZER:mailto:ann@example.com\r\nATTENDEE;ROLE=REQ-PARTICIPANT;PARTSTAT=NEEDS-ACTION:mailto:bob@example.com\r\n" +
                "ATTENDEE;ROLE=CHAIR;PARTSTAT=ACCEPTED:mailto:ann@example.com\r\nBEGIN:VALARM\r\nACTION:EMAIL\r\n" +
                "ATTENDEE:mailto:bob@example.com\r\nTRIGGER:-P0DT0H30M0S\r\nEND:VALARM\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n");
            // The ATTENDEE inside VALARM is not a participant, so only the two event attendees
            // remain, in their order of appearance.
            var attendees = mail.Appointments.Single().Events.Single().Participants;
            Assert.Equal("bob@example.com,ann@example.com", string.Join(",", attendees.Select(a => a.Email)));
        }

        [Fact]
        public void AnAcceptedUpdateKeepsTheTimeZoneTheDefaultRoleAndStatusAndAlarmsWithoutTriggerOrAction()
        {
            IMail mail = Eml("Content-Type: text/calendar; method=REQUEST\r\n\r\nBEGIN:VCALENDAR\r\nMETHOD:REQUEST\r\nBEGIN:VEVENT\r\n" +
                "DTSTART;TZID=Europe/Warsaw:20261215T100000\r\nATTENDEE:mailto:bob@example.com\r\n" +
                "BEGIN:VALARM\r\nACTION:DISPLAY\r\nDESCRIPTION:Soon\r\nEND:VALARM\r\n" +
                "BEGIN:VALARM\r\nDESCRIPTION:Later\r\nTRIGGER:-PT5M\r\nEND:VALARM\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n");
            Event update = mail.Appointments.Single().Events.Single().Update();
            update.Accept("bob@example.com");
            var appointment = new Appointment();
            appointment.Events.Add(update);
            var builder = new MailBuilder();
            builder.AddAppointment(appointment);

            string eml = builder.Create().RenderEml();
            // The rendered reply keeps the TZID. It gives the attendee that had no ROLE the
            // default REQ-PARTICIPANT with ACCEPTED. It writes each alarm without adding a missing
            // TRIGGER or ACTION.
            Assert.Contains("\r\nDTSTART;TZID=Europe/Warsaw:20261215T100000\r\n", eml);
            Assert.Contains("ROLE=REQ-PARTICIPANT;PARTSTAT=ACCEPTED", eml);
            Assert.Contains("\r\nDESCRIPTION:Soon\r\nEND:VALARM", eml);
            Assert.Contains("BEGIN:VALARM\r\nDESCRIPTION:Later\r\nTRIGGER", eml);
        }

        [Fact]
        public void AReadReceiptGivesItsActionAndSendingModes()
        {
            IMail mail = Eml("Content-Type: multipart/report; report-type=disposition-notification; boundary=b\r\n\r\n" +
                "--b\r\nContent-Type: text/plain\r\n\r\nDisplayed.\r\n--b\r\nContent-Type: message/disposition-notification\r\n\r\n" +
                "Final-Recipient: rfc822; bob@example.com\r\nDisposition: automatic-action/MDN-sent-automatically; displayed\r\n--b--\r\n");
            var receipt = mail.ReadReceipts.Single();

            // The Disposition value before the slash sets ActionMode, and the value after it sets
            // SendingMode.
            Assert.Equal(DispositonActionMode.AutomaticAction, receipt.ActionMode);
            Assert.Equal(DispositonSendingMode.SentAutomatically, receipt.SendingMode);
        }
    }
}
