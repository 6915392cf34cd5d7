/*
 * Builds MIME part objects in two ways. Parsing splits raw bytes into a header block and a body,
 * parses the headers, maps their Content-Type to a concrete part class, and lets that part parse
 * its own body. The public Create methods instead construct empty or pre-filled parts for
 * composing messages. CreateMimeData holds the single mapping from content type to part class, and
 * both parsing and CreateInternal(ContentType) share it. Signed and encrypted containers receive a
 * root part and a configuration and sign or encrypt it while being created.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Limilabs.Cryptography.MIME;
using Limilabs.Cryptography.Pkcs7;
using Limilabs.Mail.Appointments;
using Limilabs.Mail.BusinessCard;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    public class MimeFactory
    {
        /// <summary>
        /// EmlParts finds the boundary between the header block and the body; the header comes back
        /// as a string and the body as a separate byte array via ToArray. A null eml throws before
        /// any parsing.
        /// </summary>
        public void Split(byte[] eml, out string headers, out byte[] body)
        {
            ThrowIf.ArgumentNull(eml, nameof(eml), "");

            var splitter = EmlParts.Parse((ByteSegment)eml);
            headers    = splitter.Header;
            body = splitter.Body.ToArray();
        }

        internal MimeBase CreateInternal(ByteSegment source)
        {
            return CreateInternal(EmlParts.Parse(source));
        }

        /// <summary>
        /// The class is chosen from the parsed Content-Type before the body is read, because
        /// ParseBody is virtual and each class reads its own body format; MimeDigest, for example,
        /// overrides it to default its children to message/rfc822.
        /// </summary>
        internal MimeBase CreateInternal(EmlParts emlParts)
        {
            var contentType = new ContentTypeHolder();
            var headerCollection = HeaderCollection.Parse(emlParts.Header);
            // The holder's Value can be null when the headers carry no usable Content-Type;
            // CreateMimeData accepts that and treats the part as text.
            headerCollection.FillContentType(contentType);

            var part = CreateMimeData(contentType.Value, headerCollection);
            part.ParseBody(emlParts.Body);

            return part;
        }

        /// <summary>
        /// Checks run from most specific to most general and the first match wins: exact message
        /// and report types and the Is* families first, then the generic text or message fallback,
        /// then multipart subtypes, and anything left becomes MimeData. For example, message/rfc822
        /// hits its own equality check and yields MimeRfc822, so the later generic Message test
        /// never turns it into MimeText.
        /// </summary>
        private static MimeBase CreateMimeData(ContentType? contentType, HeaderCollection header)
        {
            header.ThrowIfNull(nameof(header));

            if (ContentType.MessageDeliveryStatus == contentType ||
                ContentType.MessageXDeliveryStatus == contentType)
            {
                return new MimeDeliveryStatusNotification(header);
            }

            if (ContentType.MessageDispositionNotification == contentType)
            {
                return new MimeMessageDispositionNotification(header);
            }

            if (Headers.ContentType.IsCalendar(contentType))
            {
                return new MimeCalendar(header);
            }

            if (Headers.ContentType.IsVCard(contentType))
            {
                return new MimeVCard(header);
            }

            if (Headers.ContentType.IsTnef(contentType))
            {
                return new MimeTnef(header);
            }

            if (Headers.ContentType.IsBinHex(contentType))
            {
                return new MimeBinHex(header);
            }

            if (Headers.ContentType.IsAppleSingle(contentType))
            {
                return new MimeAppleSingle(header);
            }

            if (Headers.ContentType.IsPkcs7Mime(contentType))
            {
                return new MimeEncrypted(header);
            }

            if (Headers.ContentType.IsPkcs7MimeSignature(contentType))
            {
                return new MimePkcs7Signature(header);
            }

            if (Headers.ContentType.IsText(contentType))
            {
                return new MimeText(header);
            }

            if (ContentType.MessagePartial == contentType)
            {
                return new MimeMessagePartial(header);
            }

            if (ContentType.MessageRfc822 == contentType)
            {
                return new MimeRfc822(header);
            }

            if (ContentType.TextRfc822Headers == contentType)
            {
                return new MimeRfc822Headers(header);
            }

            if (ContentType.MessageGlobal == contentType)
            {
                return new MimeMessageGlobal(header);
            }

            if (ContentType.MessageGlobalHeaders == contentType)
            {
                return new MimeMessageGlobalHeaders(header);
            }

            if (contentType is null ||
                contentType?.MimeType == MimeType.Text ||
                contentType?.MimeType == MimeType.Message)
            {
                return new MimeText(header);
            }

            if (contentType?.MimeType == MimeType.Multipart)
            {
                // Inside this block contentType is known to be non-null, because the MimeType
                // comparison above only succeeds on a real value. Related and the Apple variant
                // share the MimeRelated class.
                if (contentType.MimeSubtype == MimeSubtype.Related ||
                    contentType.MimeSubtype == MimeSubtype.AppleMultipartRelated)
                    return new MimeRelated(header);

                if (contentType.MimeSubtype == MimeSubtype.Alternative)
                    return new MimeAlternative(header);

                if (contentType.MimeSubtype == MimeSubtype.Mixed)
                    return new MimeMixed(header);

                if (contentType.MimeSubtype == MimeSubtype.Digest)
                    return new MimeDigest(header);

                if (contentType.MimeSubtype == MimeSubtype.Report)
                    return new MimeReport(header);

                if (contentType.MimeSubtype == MimeSubtype.Signed)
                    return new MimeSigned(header);

                // An unrecognised multipart subtype still gets a generic multipart container
                // rather than opaque data, so its child parts are kept.
                return new MimeMultipart(header);
            }

            // Any type not claimed by an earlier check is held as opaque data.
            return new MimeData(header);
        }

        /// <summary>
        /// The part is built with an empty HeaderCollection, which carries no Content-Type, so the
        /// type used to pick the class is assigned to the new part afterwards.
        /// </summary>
        internal MimeBase CreateInternal(ContentType contentType)
        {
            var result = CreateMimeData(contentType, new HeaderCollection());
            result.ContentType = contentType;
            return result;
        }

        /// <summary>
        /// For a multipart type, CreateMimeData would pick a multipart container class. The part is
        /// instead built from ApplicationOctetStream, and only its ContentType is replaced with the
        /// requested multipart type, so the caller gets a data part carrying that label.
        /// </summary>
        internal MimeData CreateMimeDataInternal(ContentType contentType)
        {
            MimeBase mimeBase;
            if (contentType.MimeType == MimeType.Multipart)
            {
                mimeBase = CreateInternal(ContentType.ApplicationOctetStream);
                mimeBase.ContentType = contentType;
            }
            else
            {
                mimeBase = CreateInternal(contentType);
            }

            // For non-multipart types the result is whatever class CreateMimeData picked, so the
            // cast succeeds only when that class derives from MimeData; otherwise it throws
            // InvalidCastException.
            return (MimeData)mimeBase;
        }

        /// <summary>
        /// The content type comes from the file's extension alone, not its contents; the part class
        /// follows from that type, and LoadFromFile then fills it from the path.
        /// </summary>
        public MimeData CreateFromFile(string path)
        {
            var contentType = new ContentTypeDetector().GetMimeTypeForFile(FileHelper.GetExtension(path));
            var result = CreateMimeDataInternal(contentType);

            result.LoadFromFile(path);
            return result;
        }

        public MimeText CreateMimeText()
        {
            return Return(new MimeText());
        }

        public MimeText CreateMimeText(string text)
        {
            return new MimeText
            {
                Text = text
            };
        }

        public MimeCalendar CreateMimeCalendar()
        {
            return new MimeCalendar();
        }

        /// <summary>
        /// Overloads that take an object reject null, while the parameterless ones return an empty
        /// part to be filled in later.
        /// </summary>
        public MimeCalendar CreateMimeCalendar(Appointment appointment)
        {
            appointment.ThrowIfNull(nameof(appointment));

            return new MimeCalendar {
                Appointment = appointment
            };
        }

        public MimeVCard CreateMimeVCard()
        {
            return new MimeVCard();
        }

        public MimeVCard CreateMimeVCard(VCard vCard)
        {
            vCard.ThrowIfNull(nameof(vCard));

            return new MimeVCard {
                VCard = vCard
            };
        }

        public MimeMessagePartial CreateMimeMessagePartial()
        {
            return new MimeMessagePartial();
        }

        public MimeRfc822 CreateMimeRfc822()
        {
            return new MimeRfc822();
        }

        public MimeRfc822 CreateMimeRfc822(IMail email)
        {
            email.ThrowIfNull(nameof(email));

            return new MimeRfc822 {
                Message = email
            };
        }

        public MimeRfc822Headers CreateMimeRfc822Headers()
        {
            return new MimeRfc822Headers();
        }

        public MimeRfc822Headers CreateMimeRfc822Headers(IMail email)
        {
            email.ThrowIfNull(nameof(email));

            return new MimeRfc822Headers {
                Message = email
            };
        }

        public MimeMessageGlobal CreateMimeMessageGlobal()
        {
            return new MimeMessageGlobal();
        }

        public MimeMessageGlobal CreateMimeMessageGlobal(IMail email)
        {
            email.ThrowIfNull(nameof(email));

            return new MimeMessageGlobal {
                Message = email
            };
        }

        public MimeMessageGlobalHeaders CreateMimeMessageGlobalHeaders()
        {
            return new MimeMessageGlobalHeaders();
        }

        public MimeMessageGlobalHeaders CreateMimeMessageGlobalHeaders(IMail email)
        {
            email.ThrowIfNull(nameof(email));

            return new MimeMessageGlobalHeaders {
                Message = email
            };
        }

        public MimeData CreateMimeData()
        {
            return new MimeData();
        }

        public MimeData CreateMimeData(byte[] data)
        {
            return new MimeData { Data = data };
        }

        public MimeMultipart CreateMimeMultipart(ContentType? contentType)
        {
            return new MimeMultipart { ContentType = contentType };
        }

        /// <summary>
        /// The given part becomes the first child; more parts can be added to the returned
        /// container afterwards.
        /// </summary>
        public MimeMixed CreateMimeMixed(MimeBase root)
        {
            var alternative = new MimeMixed();
            alternative.AddPart(root);
            return alternative;
        }

        /// <summary>
        /// The given part is added first, so it is the first child of the related container, which
        /// multipart/related treats as the root by default.
        /// </summary>
        public MimeRelated CreateMimeRelated(MimeBase root)
        {
            var related = new MimeRelated();
            related.AddPart(root);
            return related;
        }

        public MimeAlternative CreateMimeAlternative()
        {
            return new MimeAlternative();
        }

        /// <summary>
        /// Starts from an empty alternative container and lets CreateAlternativeViews place the
        /// listed parts into it.
        /// </summary>
        public MimeAlternative CreateMimeAlternative(List<MimeBase> parts)
        {
            var alternative = CreateMimeAlternative();
            alternative.CreateAlternativeViews(parts);
            return alternative;
        }

        public MimeReport CreateMimeReport()
        {
            return new MimeReport();
        }

        public MimeDeliveryStatusNotification CreateDeliveryStatus()
        {
            return new MimeDeliveryStatusNotification();
        }

        /// <summary>
        /// Only Type is set here, so ActionMode and SendingMode keep whatever defaults the class
        /// gives them.
        /// </summary>
        internal MimeMessageDispositionNotification CreateMDN(DispositonType type)
        {
            return new MimeMessageDispositionNotification { Type = type };
        }

        /// <summary>
        /// The manual action mode is paired with the manual sending mode, matching the
        /// disposition-mode pair of an MDN.
        /// </summary>
        public MimeMessageDispositionNotification CreateManualDispositionNotification(DispositonType disposition)
        {
            return new MimeMessageDispositionNotification {
                ActionMode = DispositonActionMode.ManualAction,
                SendingMode = DispositonSendingMode.SentManually,
                Type = disposition
            };
        }

        /// <summary>
        /// The automatic action mode is paired with the automatic sending mode, the counterpart of
        /// the manual variant above.
        /// </summary>
        public MimeMessageDispositionNotification CreateAutomaticDispositionNotification(DispositonType disposition)
        {
            return new MimeMessageDispositionNotification {
                ActionMode = DispositonActionMode.AutomaticAction,
                SendingMode = DispositonSendingMode.SentAutomatically,
                Type = disposition
            };
        }

        /// <summary>
        /// Wraps the certificate in a SignatureConfiguration so that both overloads sign through
        /// the same path.
        /// </summary>
        public MimeSigned CreateMimeSigned(MimeBase root, X509Certificate2 certificate)
        {
            var configuration = new SignatureConfiguration(certificate);
            return CreateMimeSigned(root, configuration);
        }

        /// <summary>
        /// The signature is produced inside SetPlainDataAndSign during this call, using the root
        /// part as it stands at that moment.
        /// </summary>
        public MimeSigned CreateMimeSigned(MimeBase root, SignatureConfiguration configuration)
        {
            var sig = new MimeSigned();
            sig.SetPlainDataAndSign(root, configuration);
            return sig;
        }

        /// <summary>
        /// Method is assigned in the initializer, so it is already set when SetPlainDataAndEncrypt
        /// runs on the object.
        /// </summary>
        internal MimeEncrypted CreateMimeEncryptedInternal(MimeBase root, EncryptionConfiguration configuration)
        {
            var encrypted = new MimeEncrypted {
                Method = MimeEncrypted.CryptMethod.Encrypted
            };
            encrypted.SetPlainDataAndEncrypt(root, configuration);
            return encrypted;
        }

        /// <summary>
        /// The part is marked EncryptedAndSigned before SetPlainDataAndSign runs with the given
        /// signature settings.
        /// </summary>
        internal MimeEncrypted CreateMimeSignedEncryptedInternal(MimeBase root, SignatureConfiguration configuration)
        {
            var encrypted = new MimeEncrypted {
                Method = MimeEncrypted.CryptMethod.EncryptedAndSigned
            };
            encrypted.SetPlainDataAndSign(root, configuration);
            return encrypted;
        }

        /// <summary>
        /// Wraps already computed PKCS#7 signature bytes as the part's Data; nothing here creates a
        /// signature.
        /// </summary>
        public MimePkcs7Signature CreatePkcs7Signature(byte[] pkcs7SignatureData)
        {
            return new MimePkcs7Signature {
                Data = pkcs7SignatureData
            };
        }

        T Return<T>(T part)
            where T : MimeBase
        {
            return part;
        }
    }
}
