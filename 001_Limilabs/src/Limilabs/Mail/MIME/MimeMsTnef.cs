using System;
using System.Collections.Generic;
using System.IO;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// An application/ms-tnef part (winmail.dat). Its stream is read by TnefParser: the part
    /// yields the attachments and the HTML and RTF bodies that it carries (the RTF body stays
    /// unread, see the README). A stream that can't be read leaves the part its own one
    /// attachment. The message class, calendars and notifications are not read (their names are
    /// hidden strings).
    /// </summary>
    [Serializable]
    public class MimeMsTnef : MimeData
    {
        [NonSerialized]
        private TnefMessage _tnefMessage;

        internal MimeMsTnef(HeaderCollection headers)
            : base(headers)
        {
        }

        internal TnefMessage TnefMessage
        {
            get
            {
                if (_tnefMessage == null && Data != null)
                    _tnefMessage = new TnefParser(new MemoryStream(Data)).ParseLenient();
                return _tnefMessage;
            }
        }

        internal string MessageClass
        {
            get { return null; }
        }

        internal List<MimeData> GetAttachments()
        {
            if (TnefMessage == null)
                return new List<MimeData> { this };

            return TnefMessage.Attachments.ConvertAll(CreateAttachment);
        }

        private static MimeData CreateAttachment(TnefAttachment attachment)
        {
            MimeData data = new MimeFactory().CreateMimeData();
            data.ContentType = attachment.GetContentType() ?? ContentType.ApplicationOctetStream;
            data.FileName = attachment.GetFileName();
            data.Data = attachment.GetData();
            string contentId = attachment.GetContentId();
            if (!string.IsNullOrEmpty(contentId))
                data.ContentId = contentId;
            return data;
        }

        internal List<MimeCalendar> GetCalendars()
        {
            return new List<MimeCalendar>();
        }

        internal MimeText GetRtf()
        {
            return CreateText(TnefMessage?.GetRtfBody(), ContentType.TextRtf);
        }

        internal MimeText GetText()
        {
            return null;
        }

        internal MimeText GetHtml()
        {
            return CreateText(TnefMessage?.GetHtmlBody(), ContentType.TextHtml);
        }

        private static MimeText CreateText(string text, ContentType contentType)
        {
            if (text == null)
                return null;

            MimeText mime = new MimeFactory().CreateMimeText(text);
            mime.ContentType = contentType;
            return mime;
        }

        internal MimeMessageDispositionNotification GetDispositionNotification()
        {
            return null;
        }

        internal MimeDeliveryStatusNotification GetDeliveryStatus()
        {
            return null;
        }
    }
}
