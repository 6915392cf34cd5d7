/*
 * Builds TNEF streams byte by byte with a small writer, wraps them as a winmail.dat part of a MIME
 * message, and checks what the library recovers from them. TwoAttachments composes a message-level
 * property list holding an HTML body, followed by two attachments. Each attachment is opened by an
 * empty fixed-size attribute and then filled by title, data and property-list attributes. The
 * tests read the stream through MailBuilder, which is expected to replace the winmail.dat part
 * with its contents. They also read it directly through TnefParser, with a wrong checksum, a large
 * attribute, a truncated stream and a broken signature.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Limilabs.Mail;
using Xunit;

namespace Tests
{
    public class TnefTests
    {
        // A TNEF stream (MS-OXTNEF) as Outlook writes it into winmail.dat: signature, key, then
        // attributes of level, id, type, length, data and the sum of the data's bytes.
        class TnefWriter
        {
            /// <summary>
            /// Every write goes into this stream from the constructor on, and ToArray copies out
            /// everything written so far.
            /// </summary>
            readonly MemoryStream stream = new MemoryStream();
            readonly BinaryWriter writer;

            /// <summary>
            /// Every stream starts with the 32-bit signature and the 16-bit key, both written
            /// little-endian by BinaryWriter, so any attribute added later follows them.
            /// </summary>
            public TnefWriter()
            {
                writer = new BinaryWriter(stream);
                writer.Write(0x223E9F78);
                writer.Write((ushort)1);
            }

            /// <summary>
            /// Id and type are cut to 16 bits while the length keeps 32. The checksum is the int
            /// sum of the data bytes plus checksumError, cast to ushort, so it wraps modulo 65536.
            /// For Png the sum is 3900, and checksumError: 1 writes 3901 to make the checksum
            /// wrong.
            /// </summary>
            public TnefWriter Attribute(byte level, int id, int type, byte[] data, int checksumError = 0)
            {
                writer.Write(level);
                writer.Write((ushort)id);
                writer.Write((ushort)type);
                writer.Write(data.Length);
                writer.Write(data);
                writer.Write((ushort)(data.Sum(b => b) + checksumError));
                return this;
            }

            /// <summary>
            /// Writes one attachment as four level-2 attributes in this order: a 14-byte zero
            /// attribute that the tests expect to open a new attachment, the title as null-ended
            /// ASCII, the raw data, and a property list. The tests expect values from the property
            /// list to win over the title, so REPORT~1.TXT is not the file name they check.
            /// </summary>
            public TnefWriter Attachment(string title, byte[] data, params byte[][] properties) =>
                Attribute(2, 0x9002, 6, new byte[14]).Attribute(2, 0x8010, 1, Text(title))
                    .Attribute(2, 0x800F, 6, data).Attribute(2, 0x9005, 6, Properties(properties));

            public byte[] ToArray() => stream.ToArray();

            /// <summary>
            /// The null terminator is appended before encoding, so "logo@x" becomes 7 bytes;
            /// characters outside ASCII would be written as '?'.
            /// </summary>
            public static byte[] Text(string text) => Encoding.ASCII.GetBytes(text + "\0");

            // A MAPI property list: its count, then each property's tag, value count, length,
            // value and padding to four bytes.
            public static byte[] Properties(params byte[][] properties) =>
                BitConverter.GetBytes(properties.Length).Concat(properties.SelectMany(p => p)).ToArray();

            /// <summary>
            /// The tag packs id into the high 16 bits and type into the low 16, and the value count
            /// is always 1. Padding rounds each value up to a multiple of four bytes:
            /// "text/plain\0" has 11 bytes and gets 1 pad byte, while a 12-byte value gets (4 - 0)
            /// % 4 = 0.
            /// </summary>
            public static byte[] Property(int id, int type, byte[] value) =>
                BitConverter.GetBytes(id << 16 | type).Concat(BitConverter.GetBytes(1))
                    .Concat(BitConverter.GetBytes(value.Length)).Concat(value)
                    .Concat(new byte[(4 - value.Length % 4) % 4]).ToArray();
        }

        /// <summary>
        /// Not image data at all: 40 bytes 0, 5, 10, ..., 195. Only the bytes themselves and the
        /// image/png type given in TwoAttachments matter to the tests.
        /// </summary>
        static readonly byte[] Png = Enumerable.Range(0, 40).Select(i => (byte)(i * 5)).ToArray();

        /// <summary>
        /// Places the TNEF bytes as a base64 application/ms-tnef part named winmail.dat after a
        /// plain text part, so the tests see what MailBuilder makes of the whole message.
        /// </summary>
        static IMail Winmail(byte[] tnef) => new MailBuilder().CreateFromEml(
            "From: a@example.com\r\nTo: b@example.com\r\nSubject: tnef\r\nContent-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n" +
            "--b1\r\nContent-Type: text/plain\r\n\r\nSee attached.\r\n--b1\r\nContent-Type: application/ms-tnef; name=\"winmail.dat\"\r\n" +
            "Content-Transfer-Encoding: base64\r\n\r\n" + Convert.ToBase64String(tnef, Base64FormattingOptions.InsertLineBreaks) + "\r\n--b1--\r\n");

        /// <summary>
        /// This attribute is level 1, unlike the level-2 ones Attachment writes, and holds message
        /// properties. The HTML is passed as UTF-8 bytes through Property. The second property is
        /// built by hand as a tag followed by a four-byte value, with no value count or length. The
        /// HTML refers to logo@x, the content id given to the second attachment.
        /// </summary>
        static TnefWriter TwoAttachments() => new TnefWriter()
            .Attribute(1, 0x9003, 6, TnefWriter.Properties(
                TnefWriter.Property(0x1013, 0x0102, Encoding.UTF8.GetBytes("<p>Caf\u00e9 <img src=\"cid:logo@x\"></p>")),
                BitConverter.GetBytes(0x3FDE << 16 | 3).Concat(BitConverter.GetBytes(65001)).ToArray()))
            .Attachment("REPORT~1.TXT", Encoding.ASCII.GetBytes("one,two\r\n"),
                TnefWriter.Property(0x3707, 0x1E, TnefWriter.Text("Quarterly report.txt")),
                TnefWriter.Property(0x370E, 0x1E, TnefWriter.Text("text/plain")))
            .Attachment("logo.png", Png,
                TnefWriter.Property(0x3712, 0x1E, TnefWriter.Text("logo@x")),
                TnefWriter.Property(0x370E, 0x1E, TnefWriter.Text("image/png")));

        [Fact]
        public void WinmailDatGivesTheAttachmentsAndHtmlBodyItCarries()
        {
            IMail mail = Winmail(TwoAttachments().ToArray());

            // The text comes from the MIME part itself, while the HTML and both attachments come
            // from inside winmail.dat.
            Assert.Equal("See attached.", mail.Text.TrimEnd());
            Assert.Equal("<p>Caf\u00e9 <img src=\"cid:logo@x\"></p>", mail.Html);
            Assert.Equal(new[] { "Quarterly report.txt", "text/plain" }, new[] { mail.NonVisuals[0].FileName, mail.NonVisuals[0].ContentType.ToString() });
            // The image carrying a content id is expected among Visuals and the report among
            // NonVisuals.
            Assert.Equal(new[] { "logo.png", "image/png", "logo@x" }, new[] { mail.Visuals[0].FileName, mail.Visuals[0].ContentType.ToString(), mail.Visuals[0].ContentId });
            Assert.Equal("one,two\r\n", Encoding.ASCII.GetString(mail.NonVisuals[0].Data));
            Assert.Equal(Png, mail.Visuals[0].Data);
            // A count of 2 shows that winmail.dat itself is not kept beside the two unpacked
            // attachments.
            Assert.Equal(2, mail.Attachments.Count);
        }

        [Fact]
        public void AttributesAreReadWholeAndTheirChecksumsCheckedUnlessParsingLeniently()
        {
            // Only the data attribute carries a wrong checksum: Parse must fail on it, while
            // ParseLenient still yields its bytes.
            byte[] tnef = new TnefWriter().Attribute(2, 0x9002, 6, new byte[14])
                .Attribute(2, 0x800F, 6, Png, checksumError: 1).ToArray();

            Assert.ThrowsAny<Exception>(() => new TnefParser(new MemoryStream(tnef)).Parse());
            Assert.Equal(Png, new TnefParser(new MemoryStream(tnef)).ParseLenient().Attachments.Single().GetData());

            // 37317 bytes of (byte)i sum to 4,752,106, which wraps to 33,514 in the ushort
            // checksum. The parser must accept that wrapped value for a large attribute.
            byte[] large = Enumerable.Range(0, 37317).Select(i => (byte)i).ToArray();
            tnef = new TnefWriter().Attribute(2, 0x9002, 6, new byte[14]).Attribute(2, 0x800F, 6, large).ToArray();
            Assert.Equal(large, new TnefParser(new MemoryStream(tnef)).Parse().Attachments.Single().GetData());
        }

        [Fact]
        public void DamagedStreamsKeepWhatCouldBeRead()
        {
            byte[] tnef = TwoAttachments().ToArray();

            // Cut inside the last attribute (the second attachment's properties): it is dropped,
            // the attributes before it stay.
            TnefMessage message = new TnefParser(new MemoryStream(tnef, 0, tnef.Length - 3)).Parse();
            // The three bytes cut are the list's two-byte checksum and its final data byte. The
            // second attachment still gets its name from the title and keeps its data, but not the
            // content id that only the dropped list carried.
            Assert.Equal(new[] { "Quarterly report.txt", "logo.png" }, message.Attachments.Select(a => a.GetFileName()));
            Assert.Equal(Png, message.Attachments[1].GetData());
            Assert.Null(message.Attachments[1].GetContentId());

            // A stream without the TNEF signature leaves the part one attachment.
            tnef[0] ^= 0xFF;
            // The part's name parameter, winmail.dat, becomes the file name of the single
            // attachment left.
            Assert.Equal(new[] { "winmail.dat" }, Winmail(tnef).Attachments.Select(a => a.FileName));
        }
    }
}
