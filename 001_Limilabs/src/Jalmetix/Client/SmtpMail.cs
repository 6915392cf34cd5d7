/*
 * Holds an SMTP envelope, a sender and a recipient list, together with raw message text that
 * RenderEml returns unchanged. CreateFromEml parses the text with MailBuilder only to pull out
 * sender and recipients, and keeps the original string as the data.
 */
using System.Collections.Generic;
using System.IO;
using Limilabs.Mail;

namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// Basic implementation of <see cref="ISmtpMail"/>
    /// </summary>
    public class SmtpMail : ISmtpMail
    {
        #region constructors

        public SmtpMail()
        {
            To = new List<string>();
        }

        /// <summary>
        /// A null recipient sequence leaves To as the empty list made by the parameterless
        /// constructor.
        /// </summary>
        public SmtpMail(string from, IEnumerable<string> to, string data) : this()
        {
            From = from;
            if (to != null)
                To.AddRange(to);
            RawSmtpData = data;
        }

        #endregion

        #region ISmtpMail Members

        private string _from;

        public string From
        {
            get { return _from; }
            set { _from = value; }
        }

        private List<string> _to;

        public List<string> To
        {
            get { return _to; }
            private set { _to = value; }
        }

        private string _rawSmtpData;

        public string RawSmtpData
        {
            get { return _rawSmtpData; }
            set { _rawSmtpData = value; }
        }

        public string RenderEml()
        {
            return RawSmtpData;
        }

        #endregion

        public static SmtpMail CreateFromEml(string eml)
        {
            var mail = new MailBuilder().CreateFromEml(eml);
            var data = new LocalSmtpMail(mail);

            var result = new SmtpMail();
            // Sender and recipients come from LocalSmtpMail's view of the parsed message, while
            // the data stays the exact input string rather than a re-rendered one.
            result.From = data.From;
            result.To = data.To;
            result.RawSmtpData = eml;
            return result;
        }


        public static SmtpMail CreateFromEmlFile(string path)
        {
            // The file is decoded with Defaults.defaultEncoding before parsing.
            return CreateFromEml(File.ReadAllText(path, Defaults.defaultEncoding));
        }
    }
}
