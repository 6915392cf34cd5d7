using System;
using System.Collections.Generic;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// An application/ms-tnef part (winmail.dat), kept as data. The TNEF stream is not decoded:
    /// the TNEF reader and its converters (see MimeTnef.cs) are not built, so the part is its own
    /// one attachment and yields no message class, bodies, calendars or notifications, as a
    /// TNEF part does when its stream can't be read.
    /// </summary>
    [Serializable]
    public class MimeMsTnef : MimeData
    {
        internal MimeMsTnef(HeaderCollection headers)
            : base(headers)
        {
        }

        internal string MessageClass
        {
            get { return null; }
        }

        internal List<MimeData> GetAttachments()
        {
            return new List<MimeData> { this };
        }

        internal List<MimeCalendar> GetCalendars()
        {
            return new List<MimeCalendar>();
        }

        internal MimeText GetRtf()
        {
            return null;
        }

        internal MimeText GetText()
        {
            return null;
        }

        internal MimeText GetHtml()
        {
            return null;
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
