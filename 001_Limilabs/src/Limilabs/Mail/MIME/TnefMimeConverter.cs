/*
 * Converts a parsed TNEF message into MIME objects: RTF, plain and HTML bodies, attachments, a
 * disposition notification and a delivery status notification. Each Create method returns null
 * when the message lacks the matching content, and each object produced is marked with XTnef2Mime.
 * GetAttachments converts every TNEF attachment and orders the list by RTF rendering position.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    [___0__(814)]
    internal class TnefMimeConverter
    {
        private readonly __00_0__ _message;

        public TnefMimeConverter(__00_0__ message)
        {
            __0__00_00._0(message, ____00._0(""));
            this._message = message;
        }

        /// <summary>
        /// The three body methods differ only in which text they read and which content type they
        /// set.
        /// </summary>
        public MimeText CreateRtf()
        {
            string text = this._message.___0();
            if (text == null)
                return null;

            var mime = new MimeFactory().CreateMimeText(text);
            mime.ContentType = ContentType.TextRtf;
            mime.XTnef2Mime = true;

            return mime;
        }

        public MimeText CreateText()
        {
            string text = this._message.__();
            if (text == null)
                return null;

            var mime = new MimeFactory().CreateMimeText(text);
            mime.ContentType = ContentType.TextPlain;
            mime.XTnef2Mime = true;

            return mime;
        }
        public MimeText CreateHtml()
        {
            string text = this._message.__0_();
            if (text == null)
                return null;

            var mime = new MimeFactory().CreateMimeText(text);
            mime.ContentType = ContentType.TextHtml;
            mime.XTnef2Mime = true;

            return mime;
        }

        public List<MimeData> GetAttachments()
        {
            List<MimeData> list = _message.__000.ConvertAll(CreateAttachment);

            SortByRenderingPosition(list);

            return list;
        }

        /// <summary>
        /// Sorts in place, ascending by rendering position, with attachments lacking a position
        /// placed after all positioned ones. For positions 5, null, 2 the order becomes 2, 5, null.
        /// List.Sort is not stable, so equal positions keep no guaranteed order.
        /// </summary>
        private static void SortByRenderingPosition(List<MimeData> list)
        {
            System.Collections.Generic.Comparer<int> comparer = System.Collections.Generic.Comparer<int>.Default;
            list.Sort((left, right) =>
            {
                if (left.XRtfRenderingPosition == right.XRtfRenderingPosition)
                    return 0;

                if (left.XRtfRenderingPosition == null)
                    return 1;
                    
                if (right.XRtfRenderingPosition == null)
                    return -1;
                    
                return comparer.Compare((int) left.XRtfRenderingPosition, (int) right.XRtfRenderingPosition);
            });
        }

        private MimeData CreateAttachment(__000_0_ attachment)
        {
            // A missing content type defaults to application/octet-stream. The factory builds the
            // MIME object from that type, and only text parts get an encoding set.
            ContentType contentType = attachment._____() ?? ContentType.ApplicationOctetStream;
            var mime = new MimeFactory().__00(contentType);

            if (mime is MimeText)
            {
                ((MimeText) mime).Encoding = ((__00____)attachment).__0_;
            }

            mime.FileName = attachment.__000();
            mime.Data = attachment.__0();

            string str = attachment.___0_();
            if (!String.IsNullOrEmpty(str))
            {
                mime.ContentId = str;
            }

            // The same rendering position value feeds both properties; the sort above uses
            // XRtfRenderingPosition.
            mime.XTnef2MimeRenderingPosition = attachment.__0000();
            mime.XRtfRenderingPosition = attachment.__0000();

            mime.XTnef2Mime = true;

            // Attachment is the default disposition; a set flag on the TNEF attachment switches it
            // to inline.
            MimeDisposition disposition = MimeDisposition.Attachment;
            if (attachment.__0_())
            {
                disposition = MimeDisposition.Inline;
            }
            mime.ContentDisposition.Value = disposition;

            return mime;
        }

        ///<summary>
        ///Returns MDN Message or null.
        ///</summary>
        public MimeMessageDispositionNotification CreateDispositionNotification()
        {
            // An MDN is produced only when one of two flags is set; the first flag yields
            // Displayed, otherwise Deleted.
            if (!this._message.__00_0 && !this._message.__00__)
                return null;

            var dispositionType = this._message.__00_0
                    ? DispositonType.Displayed
                    : DispositonType.Deleted;

            var mdn = new MimeFactory().__0_(dispositionType);

            mdn.FinalRecipient = this._message.__0_0;
            mdn.OriginalMessageID = __00_00000.__(this._message.__0__);

            mdn.XTnef2Mime = true;
            return mdn;
        }

        ///<summary>
        ///Returns DSN Message or null.
        ///</summary>
        public MimeDeliveryStatusNotification CreateDeliveryStatus()
        {
            // A DSN is produced only when at least one of five flags is set. Each recipient entry
            // gets the same action as the whole report.
            if (!this._message.___0_ && !this._message.__0000 && !this._message.____0 && !this._message._____ && !this._message.__000_)
                return null;

            var action = this.ParseAction(this._message.__00_);

            var dsn = new MimeFactory().CreateDeliveryStatus();
            dsn.XTnef2Mime = true;
            dsn.XTnef2MimeAction = action;

            foreach (__00__0_ recipientInfo in this._message.__00())
            {
                var recipient = new RecipientDeliveryStatusNotification();
                recipient.FinalRecipient = ((__00_0_0)recipientInfo)._0;
                recipient.Action = action;

                dsn.Recipients.Add(recipient);
            }
            return dsn;
        }

        /// <summary>
        /// Compares the action string with five known values through a helper; anything else
        /// becomes a custom DSNAction built from the raw string.
        /// </summary>
        private DSNAction ParseAction(String value)
        {
            if (__0__00___.__0(value, ____00._0("")))
                return DSNAction.Delivered;

            if (__0__00___.__0(value, ____00._0("")))
                return DSNAction.Expanded;

            if (__0__00___.__0(value, ____00._0("")))
                return DSNAction.Relayed;

            if (__0__00___.__0(value, ____00._0("")))
                return DSNAction.Delayed;

            if (__0__00___.__0(value, ____00._0("")))
                return DSNAction.Failed;

            return new DSNAction(value);
        }
    }
}
