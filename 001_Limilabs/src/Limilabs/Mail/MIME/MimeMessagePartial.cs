using System;
using Limilabs.Mail.Headers;
using System.Globalization;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// MimeMessagePartial.
    /// </summary>
    [Serializable]
    public class MimeMessagePartial : MimeData
    {
        /// <summary>
        /// Gets or sets the total number of fragments.
        /// </summary>
        /// <value>The total number of fragments.</value>
        public int? Total
        {
            get { return m_headers[PartialHeader.Total].ToInt32(); }
            set { m_headers[PartialHeader.Total] = TotalToString(value); }
        }

        /// <summary>
        /// Gets or sets the number of the current fragment.
        /// </summary>
        /// <value>The number of the current fragment.</value>
        public int? Number
        {
            get { return m_headers[PartialHeader.Number].ToInt32(); }
            set { m_headers[PartialHeader.Number] = TotalToString(value); }
        }

        /// <summary>
        /// Gets or sets the id of a message.
        /// </summary>
        /// <value>The message id.</value>
        public string Id
        {
            get { return m_headers[PartialHeader.Id]; }
            set { m_headers[PartialHeader.Id] = value; }
        }

        // ------------------------------------------------------

        // id, number and total are parameters of the Content-Type header.
        IContentTypeHeader m_headers => ContentTypeHeader;

        internal MimeMessagePartial(HeaderCollection headers) : base(headers) { }

        static string TotalToString(int? value)
        {
            if (!value.HasValue)
                return (null);

            return value.Value.ToString(CultureInfo.InvariantCulture);
        }

        internal MimeMessagePartial()
            : this(new HeaderCollection())
        {
            ContentType = ContentType.MessagePartial;
        }
    }
}
