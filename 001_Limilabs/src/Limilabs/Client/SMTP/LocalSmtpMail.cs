/*
 * Adapts an IMail to ISmtpMail: From and To rebuild the envelope on every read, and RenderEml
 * rewrites only the header block of the rendered text, copying the body unchanged.
 */
using System.Collections.Generic;
using System.Text;
using Limilabs.Mail;
using Limilabs.Mail.Headers;

namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// The SMTP envelope of a mail: the first From address (else the Sender) as the sender, every
    /// To, Cc and Bcc mailbox as a recipient (groups expanded), and the message without its Bcc
    /// header, which recipients must not see.
    /// </summary>
    internal class LocalSmtpMail : ISmtpMail
    {
        private readonly IMail _mail;

        public LocalSmtpMail(IMail mail)
        {
            _mail = mail;
        }

        public string From
        {
            get
            {
                if (_mail.From.Count > 0)
                    return _mail.From[0].Address;
                // With neither a From address nor a Sender, the envelope sender is empty.
                return _mail.Sender == null ? string.Empty : _mail.Sender.Address;
            }
        }

        public List<string> To
        {
            get
            {
                // Addresses come in To, Cc, Bcc order with duplicates kept, so one address in both
                // To and Cc appears twice.
                var result = new List<string>();
                foreach (IList<MailAddress> list in new[] { _mail.To, _mail.Cc, _mail.Bcc })
                {
                    foreach (MailAddress address in list)
                    {
                        foreach (MailBox mailbox in address.Pack())
                            result.Add(mailbox.Address);
                    }
                }
                return result;
            }
        }

        public string RenderEml()
        {
            string eml = _mail.RenderEml();
            // The first blank line ends the headers; without one the whole text is scanned as
            // headers.
            int end = eml.IndexOf("\r\n\r\n");
            if (end == -1)
                end = eml.Length;

            var sb = new StringBuilder();
            bool skipping = false;
            int start = 0;
            while (start < end)
            {
                int next = eml.IndexOf("\r\n", start);
                if (next == -1 || next > end)
                    next = end;
                string line = eml.Substring(start, next - start);
                // A folded line keeps the decision of the header it continues, so a Bcc spread
                // over several lines is dropped whole.
                bool continuation = line.StartsWith(" ") || line.StartsWith("\t");
                if (!continuation)
                    skipping = line.StartsWith("Bcc:", System.StringComparison.OrdinalIgnoreCase);
                if (!skipping)
                    sb.Append(line).Append("\r\n");
                start = next + 2;
            }
            // Drops the CRLF after the last kept header, since Substring(end) starts with the
            // blank line's CRLFCRLF: "To: a\r\nBcc: b\r\n\r\nbody" gives end 13, keeps "To: a",
            // and yields "To: a\r\n\r\nbody".
            if (sb.Length >= 2)
                sb.Length -= 2;
            sb.Append(eml.Substring(end));
            return sb.ToString();
        }
    }
}
