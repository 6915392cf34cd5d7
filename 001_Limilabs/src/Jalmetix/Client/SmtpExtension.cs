#region

using Jalmetix.Mail;

#endregion

namespace Jalmetix.Client
{
    /// <summary>
    /// Shared instances for the known extensions; Size and Auth are created as their subclasses so
    /// ParseValue can store their parameters.
    /// </summary>
    public class SmtpExtension : BasicConstant
    {
        #region supported extensions

        /// <summary>
        /// STARTTLS — See RFC 2487. Allows encrypted message transmission using start-TLS
        /// </summary>
        public static SmtpExtension StartTLS = new SmtpExtension("STARTTLS");

        /// <summary>
        /// Used to indicate allowable message size
        /// </summary>
        /// <see cref="SmtpSizeExtension"/>
        public static SmtpExtension Size = new SmtpSizeExtension();

        /// <summary>
        /// Indicates supported auth methods
        /// </summary>
        /// <see cref="SmtpAuthExtension"/>
        public static SmtpExtension Auth = new SmtpAuthExtension();

        #endregion

        #region constructors

        internal SmtpExtension(string name) : base(name)
        {
        }

        #endregion

        /// <summary>
        /// The base extension takes no parameter, so any value is ignored.
        /// </summary>
        internal virtual void ParseValue(string value)
        {
        }
    }
}
