using Limilabs.Mail.MIME;

namespace Limilabs.Mail.Builders
{
    /// <summary>
    /// Creates the library's mail over a MIME document.
    /// </summary>
    internal class Builder
    {
        public MimeConfiguration MimeConfiguration { get; set; }

        /// <summary>
        /// The mail's bodies and collections are read from the document's parts with this
        /// builder's MimeConfiguration.
        /// </summary>
        public IMail From(MimeDocument document)
        {
            InternalMail mail = new InternalMail(document);
            if (MimeConfiguration != null)
                mail.MimeConfiguration = MimeConfiguration;
            mail.ReadParts();
            return mail;
        }
    }
}
