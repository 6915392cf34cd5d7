/*
 * Fixed SMTP command names as shared instances; the private constructor limits them to the static
 * fields, and ToCommandString gives the text sent.
 */
namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// SMTP commands sent without arguments.
    /// </summary>
    internal class SmtpCommand
    {
        public static readonly SmtpCommand StartTLS = new SmtpCommand("STARTTLS");
        public static readonly SmtpCommand Data = new SmtpCommand("DATA");

        private readonly string _name;

        private SmtpCommand(string name)
        {
            _name = name;
        }

        public string ToCommandString()
        {
            return _name;
        }
    }
}
