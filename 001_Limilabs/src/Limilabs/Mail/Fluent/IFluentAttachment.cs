using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;
using Limilabs.Mail.Fluent;

namespace Limilabs.Mail.Fluent
{
    /// <summary>
    /// Attachment.
    /// </summary>
    public interface IFluentAttachment : IFluentMail
    {
        /// <summary>
        /// Sets file name.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="guessContentType">Try to guess the content type. By default false to keep backward compatibility.</param>
        IFluentAttachment SetFileName(string fileName, bool guessContentType = false);

        /// <summary>
        /// Sets content id.
        /// </summary>
        /// <param name="contentId">The content id.</param>
        IFluentAttachment SetContentId(string contentId);
        
        /// <summary>
        /// Sets content type.
        /// </summary>
        /// <param name="contentType">The content type.</param>
        IFluentAttachment SetContentType(ContentType contentType);   
    }
}
