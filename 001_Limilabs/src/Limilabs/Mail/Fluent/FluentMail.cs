/*
 * Wraps a MailBuilder so a whole message can be described in one chained expression. Every setter
 * writes to the shared builder and returns this; address calls append to the builder's lists,
 * while single-valued calls overwrite. Attachment calls switch the chain to a FluentAttachment
 * bound to the same builder, so later calls still reach it. The mail is produced only by Create,
 * which Send calls.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Limilabs.Mail.Appointments;
using Limilabs.Mail.DKIM;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;
using Limilabs.Client;
using Limilabs.Client.SMTP;

namespace Limilabs.Mail.Fluent
{
    /// <summary>
    /// Builds a mail through a MailBuilder, one chained call per property; Create makes the mail
    /// and the Send calls send it over SMTP.
    /// </summary>
    public class FluentMail : IFluentMail
    {
        /// <summary>
        /// Shared with every FluentAttachment made from this chain, so all of them write into one
        /// builder.
        /// </summary>
        protected readonly MailBuilder m_Builder;

        /// <summary>
        /// Nothing already set on the builder is cleared; the chain only adds to or overwrites it.
        /// </summary>
        public FluentMail(MailBuilder builder)
        {
            m_Builder = builder;
        }


        public IFluentMail Text(string text)
        {
            m_Builder.Text = text;
            return this;
        }

        public IFluentMail Html(string html)
        {
            m_Builder.Html = html;
            return this;
        }

        /// <summary>
        /// The string overloads wrap the address in a MailBox and delegate, so both forms end up in
        /// the same list.
        /// </summary>
        public IFluentMail From(string email)
        {
            return From(new MailBox(email));
        }

        public IFluentMail From(MailBox mailbox)
        {
            // Appends, so two calls leave two From addresses, whereas Sender keeps only the last
            // value.
            m_Builder.From.Add(mailbox);
            return this;
        }

        public IFluentMail To(string email)
        {
            // The cast makes the call resolve to the MailAddress overload.
            return To((MailAddress)new MailBox(email));
        }

        public IFluentMail To(MailAddress address)
        {
            m_Builder.To.Add(address);
            return this;
        }

        public IFluentMail Cc(string email)
        {
            return Cc((MailAddress)new MailBox(email));
        }

        public IFluentMail Cc(MailAddress address)
        {
            m_Builder.Cc.Add(address);
            return this;
        }

        public IFluentMail Bcc(string email)
        {
            return Bcc((MailAddress)new MailBox(email));
        }

        public IFluentMail Bcc(MailAddress address)
        {
            m_Builder.Bcc.Add(address);
            return this;
        }

        public IFluentMail Sender(string email)
        {
            return Sender(new MailBox(email));
        }

        public IFluentMail Sender(MailBox mailbox)
        {
            m_Builder.Sender = mailbox;
            return this;
        }

        /// <summary>
        /// Appends to the list, so repeated calls add further reply addresses.
        /// </summary>
        public IFluentMail ReplyTo(MailAddress address)
        {
            m_Builder.ReplyTo.Add(address);
            return this;
        }

        public IFluentMail ReplyTo(string email)
        {
            return ReplyTo((MailAddress)new MailBox(email));
        }

        public IFluentMail NotificationTo(MailBox mailbox)
        {
            m_Builder.NotificationTo.Add(mailbox);
            return this;
        }
        public IFluentMail NotificationTo(String email)
        {
            return NotificationTo(new MailBox(email));
        }

        public IFluentMail ReturnReceiptTo(MailBox mailbox)
        {
            m_Builder.ReturnReceiptTo.Add(mailbox);
            return this;
        }

        public IFluentMail ReturnReceiptTo(String email)
        {
            return ReturnReceiptTo(new MailBox(email));
        }

        public IFluentMail XConfirmReadingTo(MailBox mailbox)
        {
            m_Builder.XConfirmReadingTo.Add(mailbox);
            return this;
        }

        public IFluentMail XConfirmReadingTo(String email)
        {
            return XConfirmReadingTo(new MailBox(email));
        }

        public IFluentMail Priority(MimePriority priority)
        {
            m_Builder.Priority = priority;
            return this;
        }

        /// <summary>
        /// Stores the number as given; no range check happens here.
        /// </summary>
        public IFluentMail XPriority(int priority)
        {
            m_Builder.XPriority = priority;
            return this;
        }

        public IFluentMail Importance(MimeImportance importance)
        {
            m_Builder.Importance = importance;
            return this;
        }

        public IFluentMail Sensitivity(MimeSensitivity sensitivity)
        {
            m_Builder.Sensitivity = sensitivity;
            return this;
        }

        /// <summary>
        /// PriorityHigh and PriorityLow leave the choice of header values to the builder.
        /// </summary>
        public IFluentMail PriorityHigh()
        {
            m_Builder.PriorityHigh();
            return this;
        }

        public IFluentMail PriorityLow()
        {
            m_Builder.PriorityLow();
            return this;
        }

        public IFluentMail RequestReadReceipt()
        {
            m_Builder.RequestReadReceipt();
            return this;
        }

        /// <summary>
        /// MessageID and InReplyTo overwrite a single value, while References adds one entry per
        /// call.
        /// </summary>
        public IFluentMail MessageID(string messageID)
        {
            m_Builder.MessageID = messageID;
            return this;
        }

        public IFluentMail References(string reference)
        {
            m_Builder.References.Add(reference);
            return this;
        }

        public IFluentMail InReplyTo(string reference)
        {
            m_Builder.InReplyTo = reference;
            return this;
        }

        public IFluentMail Subject(string subject)
        {
            m_Builder.Subject = subject;
            return this;
        }

        public IFluentMail Date(DateTime date)
        {
            m_Builder.Date = date;
            return this;
        }

        public IFluentMail AddCustomHeader(string name, string value)
        {
            m_Builder.AddCustomHeader(name, value);
            return this;
        }

        /// <summary>
        /// Returns a FluentAttachment over the MimeData the builder just created, so the next calls
        /// can set its name or type before the chain goes on.
        /// </summary>
        public IFluentAttachment AddAttachment(string fileName)
        {
            var attachment = m_Builder.AddAttachment(fileName);
            return new FluentAttachment(m_Builder, attachment);
        }

        public IFluentAttachment AddAttachment(byte[] fileData)
        {
            var attachment = m_Builder.AddAttachment(fileData);
            return new FluentAttachment(m_Builder, attachment);
        }

        /// <summary>
        /// Visual items follow the same FluentAttachment path as ordinary attachments; only the
        /// builder call differs.
        /// </summary>
        public IFluentAttachment AddVisual(string fileName)
        {
            var attachment = m_Builder.AddVisual(fileName);
            return new FluentAttachment(m_Builder, attachment);
        }

        public IFluentAttachment AddVisual(byte[] fileData)
        {
            var attachment = m_Builder.AddVisual(fileData);
            return new FluentAttachment(m_Builder, attachment);
        }


        public IFluentMail AddAlternative(MimeBase alternative)
        {
            m_Builder.AddAlternative(alternative);
            return this;
        }

        /// <summary>
        /// Only hands the certificate to the builder; the mail itself is made later by Create.
        /// </summary>
        public IFluentMail SignWith(X509Certificate2 certificate)
        {
            m_Builder.SignWith(certificate);
            return this;
        }

        public IFluentMail EncryptWith(X509Certificate2 certificate)
        {
            m_Builder.EncryptWith(certificate);
            return this;
        }

        /// <summary>
        /// Both DKIMSign overloads pass the key and settings to the builder unchanged.
        /// </summary>
        public IFluentMail DKIMSign(RSACryptoServiceProvider privateKey, string domain, string selector)
        {
            m_Builder.DKIMSign(privateKey, domain, selector);
            return this;
        }

        public IFluentMail DKIMSign(RSACryptoServiceProvider privateKey, DKIMSignatureInfo info)
        {
            m_Builder.DKIMSign(privateKey, info);
            return this;
        }

        public IFluentMail AddAppointment(Appointment appointment)
        {
            m_Builder.AddAppointment(appointment);
            return this;
        }

        /// <summary>
        /// Returns what the builder creates from every setting made on this chain so far.
        /// </summary>
        public IMail Create()
        {
            return m_Builder.Create();
        }

        /// <summary>
        /// Hands this chain to NewSmtp, where the SMTP settings continue.
        /// </summary>
        public INewSmtp UsingNewSmtp()
        {
            return new NewSmtp(this);
        }

        /// <summary>
        /// Shortcut for UsingNewSmtp followed by Server.
        /// </summary>
        public INewSmtp UsingNewSmtp(string server)
        {
            return UsingNewSmtp().Server(server);
        }

        /// <summary>
        /// Builds the mail at call time and passes it to the given client, which this method
        /// neither opens nor closes.
        /// </summary>
        public void Send(Smtp client)
        {
            client.SendMessage(Create());
        }
    }
}
