/*
 * Converts a System.Net.Mail MailMessage into a MailBuilder, and through it into an IMail.
 * CreateMailBuilder copies the subject and headers, then takes the body from Body or from matching
 * HTML and plain-text alternate views. It maps addresses to MailBox objects and sorts attachments
 * into visuals or attachments by their inline flag. Any alternate views not used as the body
 * become alternatives. CreateMimeData reads each source stream into bytes and hands the starting
 * position back to SafePosition afterwards.
 */
using System.Collections.Generic;
using System.Net.Mail;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;
using MailAddress = Limilabs.Mail.Headers.MailAddress;

namespace Limilabs.Mail.Tools
{
    /// <summary>
    /// .NET converter: MailMessage to MailBuilder.
    /// </summary>
    public class NetMailMessageConverter
    {
        /// <summary>
        /// Creates the mail builder.
        /// </summary>
        public MailBuilder CreateMailBuilder(MailMessage m)
        {
            MailBuilder builder = new MailBuilder();
            builder.Subject = m.Subject;
            foreach (string key in m.Headers.AllKeys)
                builder.AddCustomHeader(key, m.Headers[key]);

            // Adding text content

            string? text = null;
            string? html = null;

            // Body fills only one of the two slots, chosen by IsBodyHtml; an alternate view of the
            // same media type found below replaces that value.
            if (m.IsBodyHtml)
                html = m.Body;
            else
                text = m.Body;

            // Adding views

            AlternateView? htmlView = null;
            AlternateView? textView = null;

            // When several views share a media type, the last one wins, because each match
            // overwrites the earlier one.
            foreach (AlternateView view in m.AlternateViews)
            {
                ContentType mediaType = ContentType.Parse(view.ContentType.MediaType);
                if (mediaType == ContentType.TextHtml)
                    htmlView = view;
                else if (mediaType == ContentType.TextPlain)
                    textView = view;
            }

            if (htmlView != null)
            {
                html = ((MimeText)CreateMimeData(htmlView)).Text;

                // Only the chosen HTML view's linked resources, such as embedded images, are
                // added, and they go in as visuals.
                foreach (var res in htmlView.LinkedResources)
                    builder.AddVisual(CreateMimeData(res));
            }

            if (textView != null)
                text = ((MimeText)CreateMimeData(textView)).Text;

            // Html is assigned even when null, but Text only when non-empty. An empty plain body
            // therefore leaves builder.Text as it was.
            builder.Html = html;
            if (!string.IsNullOrEmpty(text))
                builder.Text = text;

            // Adding other objects

            if (m.Sender != null)
                builder.Sender = ParseMailAddress(m.Sender);

            if (m.From != null)
                builder.From.Add(ParseMailAddress(m.From));

            builder.To.AddRange(ParseMailAddress(m.To));
            builder.Cc.AddRange(ParseMailAddress(m.CC));
            builder.Bcc.AddRange(ParseMailAddress(m.Bcc));
            builder.ReplyTo.AddRange(ParseMailAddress(m.ReplyToList));

            foreach (Attachment att in m.Attachments)
            {
                MimeData mime = ParseAttachment(att);

                // An inline disposition makes the part a visual; every other attachment is a
                // regular attachment.
                if (att.ContentDisposition.Inline)
                    builder.AddVisual(mime);
                else
                    builder.AddAttachment(mime);
            }

            foreach (AlternateView view in m.AlternateViews)
            {
                // Views already taken as the HTML or text body are skipped so they are not added
                // twice. A second view of the same type, or a view of any other type, becomes an
                // alternative.
                if (view == htmlView || view == textView)
                    continue;

                builder.AddAlternative(CreateMimeData(view));
            }

            return builder;
        }

        /// <summary>
        /// Creates the IMail.
        /// </summary>
        public IMail CreateIMail(MailMessage m)
        {
            return CreateMailBuilder(m).Create();
        }

        private static MimeData ParseAttachment(Attachment attachment)
        {
            MimeData data = CreateMimeData(attachment);

            // Attachment.Name replaces whatever file name CreateMimeData left on the part.
            data.FileName = attachment.Name;
            return data;
        }

        private static MimeData CreateMimeData(AttachmentBase attachment)
        {
            ContentType mediaType = ContentType.Parse(attachment.ContentType.MediaType);

            MimeData data = new MimeFactory().CreateMimeData(mediaType);

            if (data is MimeText text)
            {
                // Text parts get their encoding from the content type's charset; the out value of
                // GetEncoding is discarded.
                string encoding = attachment.ContentType.CharSet;
                text.Encoding = new Limilabs.Infrastructure.Text.Encoding.CharsetTools(null).GetEncoding(encoding, out _);
            }

            // The position is saved before ToByteArray reads the stream, so it can be passed to
            // SafePosition afterwards.
            var startingPoint = attachment.ContentStream.Position;
            data.Data = attachment.ContentStream.ToByteArray();
            data.ContentType = mediaType;
            data.ContentId = attachment.ContentId;
            attachment.ContentStream.SafePosition(startingPoint);

            return data;
        }

        private static ICollection<MailAddress> ParseMailAddress(IEnumerable<System.Net.Mail.MailAddress> addresses)
        {
            List<MailAddress> result = new List<MailAddress>();
            foreach (System.Net.Mail.MailAddress address in addresses)
                result.Add(ParseMailAddress(address));

            return result;
        }

        private static MailBox ParseMailAddress(System.Net.Mail.MailAddress address)
        {
            // A missing or empty display name yields a MailBox holding only the address.
            if (string.IsNullOrEmpty(address.DisplayName))
                return new MailBox(address.Address);

            return new MailBox(address.Address, address.DisplayName);
        }
    }
}
