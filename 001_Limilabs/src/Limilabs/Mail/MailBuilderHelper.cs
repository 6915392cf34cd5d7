/*
 * Works out who receives replies, reply-alls, read notifications and copies for a message, from
 * the message's address headers and one owner mailbox. The owner is stripped from reply lists
 * unless that would leave nothing. Duplicates are dropped by comparing mailbox addresses with
 * MailBox.EqualAddresses.
 */
namespace Limilabs.Mail
{
    using Limilabs.Mail.Headers;
    using System.Collections.Generic;

    internal class MailBuilderHelper
    {
        /// <summary>
        /// Mailbox removed from every reply and Cc list this helper builds, so that a reply does
        /// not go back to its own sender.
        /// </summary>
        private readonly MailBox owner;
        private MailBuilderHelper(MailBox owner)
        {
            this.owner = owner;
        }

        public static MailBuilderHelper Create(MailBox owner)
        {
            return new MailBuilderHelper(owner);
        }

        /// <summary>
        /// Reply-To takes precedence over From; From is used only when Reply-To is empty.
        /// </summary>
        public List<MailAddress> GetReplyRecipients(IMail mail)
        {
            List<MailAddress> recipients = new List<MailAddress>();
            if (mail.ReplyTo.Count > 0)
            {
                recipients.AddRange(mail.ReplyTo);
            }
            else
            {
                foreach (MailBox mb in mail.From)
                {
                    recipients.Add(mb);
                }
            }

            // Example: if From holds only the owner, the cleaned list is empty, so the unfiltered
            // [owner] is returned and the reply still has a recipient.
            List<MailAddress> excluded = Clean(recipients, owner);
            if (excluded.Count > 0)
                recipients = excluded;

            return recipients;
        }

        /// <summary>
        /// Starts from the single-reply recipients, appends To, removes duplicates keeping the
        /// first occurrence, and then drops the owner with the same empty-list fallback.
        /// </summary>
        public List<MailAddress> GetReplyAllRecipients(IMail mail)
        {
            List<MailAddress> recipients = GetReplyRecipients(mail);
            recipients.AddRange(mail.To);
            recipients = Clean(recipients);

            List<MailAddress> excluded = Clean(recipients, owner);
            if (excluded.Count > 0)
                recipients = excluded;

            return recipients;
        }

        /// <summary>
        /// Merges the three notification headers in this order and keeps the first mailbox of each
        /// distinct address.
        /// </summary>
        public static List<MailBox> GetNotificationRecipients(IMail mail)
        {
            List<MailBox> recipients = new List<MailBox>();
            recipients.AddRange(mail.NotificationTo);
            recipients.AddRange(mail.ReturnReceiptTo);
            recipients.AddRange(mail.XConfirmReadingTo);
            return Clean(recipients);
        }

        /// <summary>
        /// Unlike the reply lists, this has no fallback, so a Cc that holds only the owner comes
        /// back empty.
        /// </summary>
        public ICollection<MailAddress> GetCcRecipients(IMail mail)
        {
            return Clean(mail.Cc, owner);
        }

        /// <summary>
        /// Works on a copy, so the caller's list is not changed. Entries that are not MailBox
        /// instances are never removed.
        /// </summary>
        private static List<MailAddress> Clean(IList<MailAddress> addresses, MailBox excludedMailbox)
        {
            MailBox toExclude = excludedMailbox;
            List<MailAddress> clean = new List<MailAddress>(addresses);
            clean.RemoveAll(x =>
            {
                MailBox mb = x as MailBox;
                if (mb == null)
                    return false;

                return MailBox.EqualAddresses(mb, toExclude);
            });

            return clean;
        }

        /// <summary>
        /// Keeps the first of equal mailboxes. An entry that is not a MailBox is always added, and
        /// every mailbox it yields through GetMailboxes is marked as seen, so a later single entry
        /// with one of those addresses is dropped.
        /// </summary>
        private static List<MailAddress> Clean(List<MailAddress> addresses)
        {
            List<MailBox> seen = new List<MailBox>();

            List<MailAddress> clean = new List<MailAddress>();
            foreach (MailAddress ma in addresses)
            {
                MailBox mb = ma as MailBox;
                if (mb == null || !seen.Exists(x => MailBox.EqualAddresses(x, mb)))
                {
                    clean.Add(ma);
                    seen.AddRange(ma.GetMailboxes());
                }
            }

            return clean;
        }

        /// <summary>
        /// Quadratic order-preserving de-duplication; the first mailbox with a given address wins.
        /// </summary>
        private static List<MailBox> Clean(List<MailBox> mailboxes)
        {
            List<MailBox> clean = new List<MailBox>();
            foreach (MailBox item in mailboxes)
            {
                if (!clean.Exists(x => MailBox.EqualAddresses(x, item)))
                {
                    clean.Add(item);
                }
            }

            return clean;
        }
    }
}
