/*
 * Turns an IMail into the SmtpMail used for sending. It carries the sender address, the To, Cc and
 * Bcc mailboxes as a de-duplicated list of recipient addresses, an MDN flag when any read receipt
 * is requested, and the rendered message. SmtpOptions choose how address headers are rendered and
 * whether the data is forced to ASCII.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Limilabs.Client.SMTP;
using Limilabs.Mail;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;

// ReSharper disable once CheckNamespace

namespace Limilabs.Client.SMTP.Internal
{
    internal class SmtpMailTransform
    {
        private readonly IMail _mail;

        public SmtpMailTransform(IMail mail)
        {
            _mail = mail;
        }

        MailBox GetSender()
        {
            return _mail.Sender;
        }

        List<MailBox> GetRecipients()
        {
            var recipients = new List<MailBox>();

            foreach (var group in _mail.To)
                recipients.AddRange(group.GetMailboxes());

            foreach (var group in _mail.Cc)
                recipients.AddRange(group.GetMailboxes());

            foreach (var group in _mail.Bcc)
                recipients.AddRange(group.GetMailboxes());

            return recipients;
        }

        List<string> GetRcptAddresses(List<MailBox> recipients)
        {
            // Duplicates are dropped by exact address string, so one address listed in both To and
            // Bcc gives a single entry; the stored values are unused.
            var uniqRecipiens = new Dictionary<string, int>(recipients.Capacity);

            foreach (var recipient in recipients)
            {
                if (!uniqRecipiens.ContainsKey(recipient.Address))
                    uniqRecipiens.Add(recipient.Address, 1);
            }

            return new List<string>(uniqRecipiens.Keys);
        }

        public SmtpMail CreateSendMail(SmtpOptions options)
        {
            var sender = GetSender();

            var mail = new SmtpMail();
            
            // A missing sender gives a null From rather than an exception.
            mail.From = sender == null ? null : sender.Address;
            mail.To.AddRange(GetRcptAddresses(GetRecipients()));
            mail.IsMDN = _mail.ReadReceipts.Count > 0;

            mail.RawEmlData = _mail.Render(options.AllowedAddressHeaderRenderMode);
            if (!options.Enable8BitMime) 
                mail.ForceASCIIMode();

            return mail;
        }
    }
}
