using Limilabs.Mail.MIME;

namespace Limilabs.Mail.Builders
{
    /// <summary>
    /// Creates the library's mail over a MIME document.
    /// </summary>
    internal class Builder
    {
        public MimeConfiguration MimeConfiguration { get; set; }

        public IMail From(MimeDocument document)
        {
            return new InternalMail(document);
        }
    }
}
