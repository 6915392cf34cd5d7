using Limilabs.Mail.MIME;
using Limilabs.Mail.Headers;
using Limilabs.Mail.Common;
using Limilabs.Mail.MSG.LongTermStorage;
using Limilabs.Mail.MSG.Conversion;

namespace Limilabs.Mail.MSG
{
    /// <summary>
    /// Converts microsoft outlook message to mime.
    /// </summary>
    public class Msg2MimeConverterConfiguration : Msg2IMailConfiguration
    {
        /// <summary>
        /// Converts microsoft outlook message to mime.
        /// </summary>
        public Msg2MimeConverterConfiguration()
        {
        }
    }
}
