/*
 * Flattens a mail's attachment list, keeping the original order. An attachment that is a container
 * holding a message is replaced by the attachments gathered from that inner message. Every other
 * attachment is kept as is, and the result is returned read-only.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// Extracts attachments.
    /// </summary>
    [___0__(105)]
    internal class AttachmentExtractor
    {
        ///<summary>
        /// Extracts attachments.
        ///</summary>
        public ReadOnlyCollection<MimeData> Extract(__00___ mail)
        {
            List<MimeData> list = new List<MimeData>();
            foreach (MimeData attachment in mail.Attachments)
            {
                var container = attachment as IMailContainer;

                // A container whose message is null falls through and is kept as a plain
                // attachment.
                if (container != null && container.Message != null)
                {
                    list.AddRange(container.Message.ExtractAttachmentsFromInnerMessages());
                }
                else
                {
                    list.Add(attachment);
                }
            }
            return new ReadOnlyCollection<MimeData>(list);
        }
    }
}
