using System;
using Limilabs.Mail.BusinessCard;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// A text/vcard (or text/x-vcard) part: a business card.
    /// </summary>
    [Serializable]
    public class MimeVCard : MimeText
    {
        internal MimeVCard(HeaderCollection headers)
            : base(headers)
        {
        }

        /// <summary>
        /// The card the part carries, or null when the part is empty.
        /// </summary>
        public VCard VCard
        {
            get
            {
                string text = Text;
                return string.IsNullOrEmpty(text) ? null : new VCard(text);
            }
        }
    }
}
