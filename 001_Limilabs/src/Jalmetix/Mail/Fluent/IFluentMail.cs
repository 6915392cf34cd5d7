/*
 * Declares a chained builder for a mail message: nearly every method returns IFluentMail, so
 * setters for body, addresses, receipt requests, priority, headers, signing and encryption can be
 * strung together in one expression. AddAttachment and AddVisual instead return IFluentAttachment,
 * moving the chain onto a separate attachment interface. A chain ends in one of three ways: Create
 * returns the built IMail, Send hands the message to an existing Smtp client, and UsingNewSmtp
 * switches to INewSmtp, whose settings chain until its own Send.
 */
using System;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;
using Limilabs.Mail.Headers;
using Limilabs.Mail.Appointments;
using Limilabs.Mail.MIME;
using Limilabs.Client;
using Limilabs.Client.SMTP;

namespace Limilabs.Mail.Fluent
{
    public interface IFluentMail
    {
		IFluentMail Text( string text );
		IFluentMail Html(string html);
		
		IFluentMail From(string address);
		IFluentMail From(MailBox from);
		IFluentMail Sender(string address);
		IFluentMail Sender(MailBox from);
		IFluentMail To(string address);
		IFluentMail To(MailAddress to);
		IFluentMail Cc(string address);
		IFluentMail Cc(MailAddress cc);
		IFluentMail Bcc(string address);
		IFluentMail Bcc(MailAddress bcc);
		IFluentMail ReplyTo(MailAddress replyTo);
		IFluentMail ReplyTo(string address);

		IFluentMail NotificationTo(MailBox notification);
		IFluentMail NotificationTo(string address);
		IFluentMail ReturnReceiptTo(MailBox returnReceiptTo);
		IFluentMail ReturnReceiptTo( string address );
		IFluentMail XConfirmReadingTo(MailBox confirmReadingTo);
		IFluentMail XConfirmReadingTo(string address);
		IFluentMail RequestReadReceipt();

		IFluentMail Priority(MimePriority mimePriority);
		IFluentMail XPriority(int priority);
		IFluentMail Importance(MimeImportance mimeImportance);
		IFluentMail Sensitivity(MimeSensitivity sensitivity);
		IFluentMail PriorityHigh();
		IFluentMail PriorityLow();

		IFluentMail MessageID(string messageId);
		IFluentMail References(string messageId);
		IFluentMail InReplyTo( string messageId );
		IFluentMail Subject(string subject);
		IFluentMail Date(DateTime date);

		IFluentMail AddCustomHeader(string header, string value);
		/// <summary>
		/// Returns IFluentAttachment rather than IFluentMail, so the calls after this one use the
		/// attachment interface's members.
		/// </summary>
		IFluentAttachment AddAttachment(string fileName);
		IFluentAttachment AddAttachment(byte[] data);

		IFluentAttachment AddVisual(string fileName);
		IFluentAttachment AddVisual(byte[] data);

		IFluentMail AddAlternative(MimeBase alternativeView);
		IFluentMail AddAppointment(Appointment appointment);

		IFluentMail SignWith( X509Certificate2 certificate ) ;
		IFluentMail EncryptWith( X509Certificate2 certificate ) ;
		/// <summary>
		/// Two DKIM overloads: this one takes the DNS selector and domain directly, the next a
		/// DKIMSignatureInfo object.
		/// </summary>
		IFluentMail DKIMSign( System.Security.Cryptography.RSACryptoServiceProvider rsa, string publicKeyDnsSelector, string publicKeyDnsDomain);
		IFluentMail DKIMSign( System.Security.Cryptography.RSACryptoServiceProvider rsa, DKIM.DKIMSignatureInfo signatureInfo );

		IMail Create();
		INewSmtp UsingNewSmtp();
		INewSmtp UsingNewSmtp(string server);
		/// <summary>
		/// Returns void, so it must be the last call in a chain.
		/// </summary>
		void Send(Smtp client);
    } // interface IFluentMail
    

	public interface INewSmtp
	{
		INewSmtp Server(string serverName);
		INewSmtp WithSSL();
		INewSmtp WithSSL(ServerCertificateValidateEventHandler certificateValidateEventHandler);
		INewSmtp OnPort(int port);
		INewSmtp WithCredentials(string user, string password);
		/// <summary>
		/// Unlike the other INewSmtp members this returns void and closes the chain.
		/// </summary>
		void Send();
	}

} // namespace Limilabs.Mail.Fluent
