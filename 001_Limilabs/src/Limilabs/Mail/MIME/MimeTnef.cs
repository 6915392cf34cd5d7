/*
 * Represents an Outlook TNEF MIME part and exposes its contents as ordinary MIME pieces.
 * ProcessData parses the raw bytes into a TNEF message and, when that yields one, builds an inner
 * IMail from this part. The Get methods hand the parsed message to a new converter on each call.
 * When no TNEF message was parsed, GetAttachments returns this part itself, GetCalendars returns
 * an empty list, and the text and notification getters return null.
 */
using System;
using System.Collections.Generic;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// Microsoft Outlook custom MIME type.
    /// Used to format Microsoft Exchange e-mail appointments and wrap e-mail message attachments.
    /// </summary>
    [System.Serializable]
    [___0__(387)]
    public class MimeTnef : MimeData, IMailContainer
    {
        private IMail _message;
        private __00_0__ _tnefMessage;
        /// <summary>
        /// Message inside TNEF file.
        /// </summary>
        public IMail Message
        {
            get { return _message; }
            private set { _message = value; }
        }

        internal __00_0__ TnefMessage
        {
            get { return _tnefMessage; }
            private set { _tnefMessage = value; }
        }

        /// <summary>
        /// Creates mime instance.
        /// </summary>
        /// <param name="headers">Headers.</param>
        internal MimeTnef(HeaderCollection headers) : base(headers)
        {
        }

        /// <summary>
        /// Initialize the mime object, by parsing input data.
        /// </summary>
        /// <param name="data">Data to process</param>
        internal override void ProcessData( byte[] data)
        {
            base.ProcessData(data);

            TnefMessage = new __00__00((new System.IO.MemoryStream( data)))._0();
            if (TnefMessage != null)
            {
                Message = new MailFactory { SetDefaults = false }.CreateMail(this);
            }
        }

        internal List<MimeData> GetAttachments()
        {
            if (TnefMessage == null)
            {
                // Without a parsed message the part is passed on unchanged as a single attachment,
                // so callers still see it.
                return new List<MimeData> { this };
            }

            return new TnefMimeConverter(TnefMessage).GetAttachments();
        }

        internal List<MimeCalendar> GetCalendars()
        {
            // Calendars come from a separate appointment converter. An empty list rather than null
            // is returned when nothing was parsed.
            return TnefMessage == null ? new List<MimeCalendar>() : new TnefAppointmentConverter(TnefMessage).GetCalendars();
        }

        internal MimeText GetRtf()
        {
            return ConvertTnef(c => c.CreateRtf());
        }

        internal MimeText GetText()
        {
            return ConvertTnef(c => c.CreateText());
        }

        internal MimeText GetHtml()
        {
            return ConvertTnef(c => c.CreateHtml());
        }

        internal MimeMessageDispositionNotification GetDispositionNotification()
        {
            return ConvertTnef(c => c.CreateDispositionNotification());
        }
        internal MimeDeliveryStatusNotification GetDeliveryStatus()
        {
            return ConvertTnef(c => c.CreateDeliveryStatus());
        }

        /// <summary>
        /// Shared by the five getters: it builds a fresh converter around the parsed message and
        /// applies the given factory method, or returns null when nothing was parsed. The class
        /// constraint is what allows that null.
        /// </summary>
        private T ConvertTnef<T>(Func<TnefMimeConverter, T> converter) where T : class
        {
            if (TnefMessage != null)
            {
                return converter(new TnefMimeConverter(TnefMessage));
            }
            return null;
        }
    }
}
