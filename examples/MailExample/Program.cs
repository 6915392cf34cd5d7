// The mail library in short: build a message, render it to an .eml file, parse it back.
using System;
using System.IO;
using System.Text;
using Limilabs.Mail;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;

internal static class Program
{
    private static void Main(string[] args)
    {
        // The .eml path is the first argument when one is given, otherwise example.eml in the
        // temporary folder; the message is written there and read back from it.
        string eml = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "example.eml");

        var builder = new MailBuilder();
        builder.From.Add(new MailBox("alice@example.com", "Alice Żółć"));
        builder.To.Add(new MailBox("bob@example.com", "Bob"));
        builder.Subject = "Quarterly report – Q4";
        // The cid:chart reference is tied to the visual by the ContentId set two lines below, so
        // both strings must stay equal.
        builder.Html = "<p>Hello Bob,</p><p>the chart: <img src=\"cid:chart\"></p>";
        MimeData chart = builder.AddVisual(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
        chart.ContentId = "chart";
        chart.FileName = "chart.png";
        chart.ContentType = new ContentType("image", "png");
        builder.AddAttachment(Encoding.UTF8.GetBytes("q4;1200\r\n")).FileName = "report.csv";
        File.WriteAllText(eml, builder.Create().RenderEml());
        Console.WriteLine("Rendered to " + eml);

        // A new builder parses the file, so everything printed below comes from the rendered text,
        // not from the objects built above.
        IMail mail = new MailBuilder().CreateFromEmlFile(eml);
        Console.WriteLine("Subject: " + mail.Subject);
        Console.WriteLine("From:    " + mail.From[0]);
        // CRLF pairs become slashes so that a body of several lines prints on one console line.
        Console.WriteLine("Text:    " + mail.Text.Replace("\r\n", " / "));
        foreach (MimeData part in mail.Attachments)
            Console.WriteLine("Part:    " + part.FileName + " " + part.ContentType + " " + part.Data.Length + " bytes");
    }
}
