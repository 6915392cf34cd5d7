using System;
using Limilabs.Mail;

namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// Server capabilities, SMTP extensions.
    /// </summary>
    [Serializable]
    public class SmtpExtension : BasicConstant
    {
        internal SmtpExtension(string name) : base(name)
        {
        }

        internal virtual void Parse(string arguments)
        {

        }

        /// <summary>
        /// Use StartTLS connection
        /// </summary>
        public static SmtpExtension StartTLS = new SmtpExtension("STARTTLS");
        /// <summary>
        /// Signals maximum size - SIZE extension.
        /// </summary>
        public static SmtpExtension Size = new SmtpSizeExtension();
        /// <summary>
        /// Allow authentication on Smtp.
        /// </summary>
        public static SmtpExtension Auth = new SmtpAuthExtension();
        /// <summary>
        /// Allow sending multiple commands in single TCP packet.
        /// </summary>
        public static SmtpExtension Pipelining = new SmtpExtension("PIPELINING");
        /// <summary>
        /// Allow for better error logging - description of error in parenthesis.
        /// </summary>
        public static SmtpExtension EnhancedStatusCodes = new SmtpExtension("ENHANCEDSTATUSCODES");
        /// <summary>
        /// Server supports delivery notification.
        /// </summary>
        public static SmtpExtension DSN = new SmtpExtension("DSN");
        /// <summary>
        /// RFC 6152
        /// </summary>
        public static SmtpExtension Bit8Mime= new SmtpExtension("8BITMIME");
        /// <summary>
        /// RFC 3030
        /// CHUNKING must be used with BinaryMIME
        /// </summary>
        public static SmtpExtension BinaryMime = new SmtpExtension( "BINARYMIME");
        /// <summary>
        /// RFC 3030
        /// </summary>
        public static SmtpExtension Chunking= new SmtpExtension( "CHUNKING");
        /// <summary>
        /// RFC 5335
        /// Server support SmtpUTF8. Client can send >7bit data without encoding them first.
        /// </summary>
        public static SmtpExtension SmtpUTF8 = new SmtpExtension("SMTPUTF8");
    }
}
