/*
 * Continues a fluent chain after an attachment is added, writing its file name, content ID or
 * content type straight onto that MimeData. Since it extends FluentMail over the same builder, the
 * chain can go on with message-level calls.
 */
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail.Fluent
{
    class FluentAttachment : FluentMail, IFluentAttachment
    {
        private readonly MimeData m_MimeData;

        public FluentAttachment(MailBuilder builder, MimeData mimeData)
            : base(builder)
        {
            m_MimeData = mimeData;
        }

        public IFluentAttachment SetFileName(string fileName, bool includeHeaderParameters = false)
        {
            m_MimeData.SetFileName(fileName, includeHeaderParameters);
            return this;
        }

        public IFluentAttachment SetContentId(string contentId)
        {
            m_MimeData.ContentId = contentId;
            return this;
        }

        public IFluentAttachment SetContentType(ContentType contentType)
        {
            m_MimeData.ContentType = contentType;
            return this;
        }
    }
}
