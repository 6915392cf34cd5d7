/*
 * Turns raw bytes, a MIME root part or a parsed MIME document into an IMail, using a MIME document
 * factory and a builder that takes the factory's configuration. SetDefaults and MimeConfiguration
 * read and write the factory's own settings. When SetDefaults is true, the root and document paths
 * fill in a missing Date and Message-ID after building.
 */
using System;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail
{
    public class MailFactory
    {
        private readonly MimeDocumentFactory __factory = new();

        public bool SetDefaults
        {
            get => __factory.SetDefaults;
            set => __factory.SetDefaults = value;
        }

        public MimeConfiguration MimeConfiguration
        {
            get => __factory.MimeConfiguration;
            set => __factory.MimeConfiguration = value;
        }

        public IMail CreateMail(byte[] data)
        {
            Check.Argument(data, "data");

            MimeDocument document = __factory.CreateMimeDocument(data);

            // Builds directly instead of calling the document overload, so SetDefaults is not
            // applied to mail created from bytes.
            return new Builders.Builder() { MimeConfiguration = MimeConfiguration }.From(document);
        }

        public IMail CreateMail(MimeBase root)
        {
            // Goes through the document overload, so defaults apply here.
            return CreateMail(__factory.CreateMimeDocument(root));
        }

        public IMail CreateMail(MimeDocument document)
        {
            Check.Argument(document, "document");

            Builders.Builder builder = new() { MimeConfiguration = MimeConfiguration };
            IMail mail = builder.From(document);

            if (SetDefaults)
            {
                SetMandatoryDefaults(mail);
            }

            return mail;
        }

        private static void SetMandatoryDefaults(IMail mail)
        {
            // Only absent headers are filled; existing values stay.
            SetDate(mail);
            SetMessageId(mail);
        }

        private static void SetDate(IMail mail)
        {
            if (!mail.Headers.Contains("Date"))
            {
                mail.Date = DateTime.Now;
            }
        }

        private static void SetMessageId(IMail mail)
        {
            if (!mail.Headers.Contains("Message-ID"))
            {
                mail.MessageID = GenerateId();
            }
        }

        internal static string GenerateId()
        {
            // A new GUID makes each identifier distinct before the fixed domain suffix.
            return Guid.NewGuid() + "@nowhere.com";
        }
    }
}
