/*
 * Turns raw part data into typed MIME objects and builds new MIME parts from scratch. When
 * parsing, CreateMime first calls _SplitBody, which splits the input into a header block and a
 * body and stores them in _boundary and _reader. It then parses the headers, picks a MimeBase
 * subclass from the content type, attaches the body, and records a DKIM body hash when a signature
 * header is present. The Create* builders return new parts with a preset content type, encoding or
 * boundary. The two fields are overwritten by every CreateMime call, so calls on one instance must
 * not overlap.
 */
using System;
using System.Collections.Generic;
using Limilabs.Mail.MIME;
using Limilabs.Mail.Headers;
using Limilabs.Mail.Appointments;
using Limilabs.Mail.BusinessCard;
using System.Security.Cryptography.X509Certificates;
using Limilabs.Mail.DKIM;

namespace Limilabs.Mail
{
    /// <summary>
    /// Factory used to create MIME mail messages.
    /// </summary>
    public class MimeFactory
    {
        /// <summary>
        /// Holds the header text that _SplitBody cut from the input, or the whole input when no
        /// separator matched. It is passed to HeaderCollection.Parse and reset on every split.
        /// </summary>
        private String _boundary;
        /// <summary>
        /// Holds the body remaining after the separator. It stays null when no rule matched, and
        /// CreateMime then leaves the body unset.
        /// </summary>
        private BufferBuilder _reader;

        /// <summary>
        /// 构造
        /// </summary>
        public MimeFactory ()
        {
        }

        /// <summary>
        /// Tries four split rules in a fixed order and stops at the first one that matches. The
        /// fields are cleared first so that a previous call's result never carries over into this
        /// one.
        /// </summary>
        private void _SplitBody (BufferBuilder body)
        {
            _boundary = null;
            _reader = null;

            // When the input opens with a marker, no header text is kept: _boundary stays null and
            // only the body is set.
            if (_SplitBody_StartsWithFirst (body)) {
                return;
            }

            if (_SplitBody_StartsWithSecond (body)) {
                return;
            }
            
            if (_SplitBody_UseDouble (body)) {
                return;
            }

            if (_SplitBody_UseSingle (body)) {
                return;
            }
            
            // No separator was found, so the whole input is treated as headers and _reader stays
            // null.
            _boundary = body.GetString ();
        }

        private Boolean _SplitBody_StartsWithFirst (BufferBuilder body)
        {
            if (body.StartsWith (StringResources.Get (1468973629))) {
                // The body starts two positions in, just past the leading marker.
                _reader = body.Skip (2);
                return true;
            }

            return false;
        }

        private Boolean _SplitBody_StartsWithSecond (BufferBuilder body)
        {
            if (body.StartsWith (StringResources.Get (1468977414))) {
                // This marker is one position long, so the body starts after skipping one.
                _reader = body.Skip (1);
                return true;
            }

            return false;
        }

        private Boolean _SplitBody_UseSingle (BufferBuilder body)
        {
            int separator = body.IndexOf (StringResources.Get (1468967709));
            if (separator == -1) {
                return false;
            }

            // The header text takes the first position of the match, and the body starts two
            // positions past the match start. For example, a match at 10 gives Range(0, 11) and
            // Skip(12).
            _boundary = (string)body.Range (0, separator + 1);
            _reader = body.Skip (separator + 2);
            return true;
        }

        private Boolean _SplitBody_UseDouble (BufferBuilder body)
        {
            int separator = body.IndexOf (StringResources.Get (1468967722));
            if (separator == -1) {
                return false;
            }

            // The header text takes two positions of the match, and the body starts four past the
            // match start. For example, a match at 10 gives Range(0, 12) and Skip(14).
            _boundary = (string)body.Range (0, separator + 2);
            _reader = body.Skip (separator + 4);
            return true;
        }

        /// <summary>
        /// creates MimeBase instance.
        /// </summary>
        /// <param name="data">Message top part data.</param>
        internal MimeBase CreateMime (BufferBuilder data)
        {
            // This call must come first because it fills _boundary and _reader, which the
            // following lines read.
            this._SplitBody (data);

            PropertyReader reader = new PropertyReader ();
            HeaderCollection headers = HeaderCollection.Parse (_boundary);

            // The visitor walks the parsed headers and exposes the content type as reader.Value,
            // which decides the concrete class.
            headers.Accept (reader);
            MimeBase mime = _ds_new_mimeType (reader.Value, headers);

            if (_reader != null) {
                mime.SetBody (_reader);
            }

            // The body hash is null when the part carries no signature header, because _ItSign
            // returns early in that case.
            mime.SetBodyHash (_ItSign (mime, _reader));
            return mime;
        }

        private static byte[] _ItSign (MimeBase mime, BufferBuilder body)
        {
            // Looks up the signature header by name. Without that header there is nothing to
            // verify, so no hash is computed.
            string signValue = mime.Headers [StringResources.Get (1468959195)];

            if (signValue == null) {
                return null;
            }

            // The hash algorithm, body canonicalization and optional length limit are all read
            // from the parsed signature header, so the computed hash follows the signer's
            // settings.
            DKIMSignatureInfo info = new DKIMSignatureReader ().Parse (signValue);

            DKIMHashAlgorithm hashAlgorithm = info.GetHashAlgorithm ();
            CanonicalizationType canonicalizationType = info.GetBodyCanonicalization ();
            // The nullable length from the signature is passed to DKIMData as the limit on how
            // many body bytes are hashed.
            int? maxBytesToBeSigned = info.Length;

            return new DKIMData ((string)body, maxBytesToBeSigned)
                .ComputeHash (hashAlgorithm, canonicalizationType);
        }

        /// <summary>
        /// Specific full content types are checked before the broad MimeType checks. For example,
        /// text/calendar becomes MimeCalendar rather than falling into the text branch and becoming
        /// MimeText. Unknown multipart subtypes become MimeMultipart, and every other type becomes
        /// MimeData.
        /// </summary>
        private static MimeBase _ds_new_mimeType(ContentType type, HeaderCollection headers)
        {
            if (type == ContentType.MessageDeliveryStatus || type == ContentType.MessageXDeliveryStatus) {
                return new MimeDeliveryStatusNotification (headers);
            }

            if (type == ContentType.MessageDispositionNotification) {
                return new MimeMessageDispositionNotification (headers);
            }

            if (type == ContentType.TextCalendar) {
                return new MimeCalendar (headers);
            }

            // Two further text subtypes, built from resource strings, are also handled as vCards.
            if (type == ContentType.TextVCard ||
                type == new ContentType (MimeType.Text, new MimeSubtype (StringResources.Get (1468967713))) ||
                type == new ContentType (MimeType.Text, new MimeSubtype (StringResources.Get (1468967731)))) {
                return new MimeVCard (headers);
            }

            if (type == ContentType.ApplicationMsTnef) {
                return new MimeTnef (headers);
            }

            if (type == ContentType.ApplicationPkcs7Mime ||
                type == ContentType.ApplicationXPkcs7Mime) {
                return new MimePkcs7Mime (headers);
            }

            if (type == ContentType.ApplicationPkcs7Signature ||
                type == ContentType.ApplicationXPkcs7Signature) {
                return new MimePkcs7Signature (headers);
            }

            if (type == ContentType.ApplicationMsTnef) {
                return new MimeTnef (headers);
            }

            // A null type is tested first, so the MimeType accesses below never see null. Parts
            // without a content type become MimeText.
            if (type == null || type.MimeType == MimeType.Message || type.MimeType == MimeType.Text) {
                return new MimeText (headers);
            }

            if (type.MimeType == MimeType.Multipart) {
                if (type.MimeSubtype == MimeSubtype.Related) {
                    return new MimeRelated (headers);
                }
                if (type.MimeSubtype == MimeSubtype.Alternative) {
                    return new MimeAlternative (headers);
                }
                if (type.MimeSubtype == MimeSubtype.Mixed) {
                    return new MimeMultipart (headers);
                }
                if (type.MimeSubtype == MimeSubtype.Digest) {
                    return new MimeDigest (headers);
                }
                if (type.MimeSubtype == MimeSubtype.Report) {
                    return new MimeReport (headers);
                }
                if (type.MimeSubtype == MimeSubtype.Signed) {
                    return new MimeSigned (headers);
                }

                // Any multipart subtype not listed above still gets generic multipart handling.
                return new MimeMultipart (headers);
            }

            // Non-text, non-message, non-multipart types such as application/octet-stream end up
            // here.
            return new MimeData (headers);
        }

        /// <summary>
        /// Creates MimeText object.
        /// </summary>
        public MimeText CreateMimeText ()
        {
            var mime = new MimeText (new HeaderCollection ());

            // New text parts default to UTF-8 and text/plain.
            mime.Encoding = System.Text.Encoding.UTF8;
            mime.ContentType = ContentType.TextPlain;
            return mime;
        }

        /// <summary>
        /// Creates MimeCalendar object.
        /// </summary>
        public MimeCalendar CreateMimeCalendar ()
        {
            var mime = new MimeCalendar (new HeaderCollection ());
            
            mime.ContentType = ContentType.TextCalendar;
            // Sets a content-type parameter, a method and an extra header from resource strings.
            // The overload that takes an Appointment later replaces the method.
            mime.ContentTypeHeader[StringResources.Get (1468975023)] = StringResources.Get (1468967875);
            mime.ContentTypeMethod = StringResources.Get (1468986319);
            mime.Headers.Add (StringResources.Get (1468967889), StringResources.Get (1468967909));

            return mime;
        }

        internal MimeCalendar CreateMimeCalendar (Appointment appointment)
        {
            MimeCalendar mime = CreateMimeCalendar ();
            mime.SetAppointment (appointment);

            // A null appointment method clears the default method set by CreateMimeCalendar.
            if (appointment.Method == null) {
                mime.ContentTypeMethod = null;
            } else {
                mime.ContentTypeMethod = appointment.Method.Name;
            }

            return mime;
        }

        /// <summary>
        /// Creates MimeVCard object.
        /// </summary>
        public MimeVCard CreateMimeVCard ()
        {
            var mime = new MimeVCard (new HeaderCollection ());
            mime.ContentType = ContentType.TextVCard;
            return mime;
        }

        /// <summary>
        /// Creates MimeVCard object.
        /// </summary>
        public MimeVCard CreateMimeVCard (VCard vCard)
        {
            MimeVCard mime = CreateMimeVCard ();
            mime.SetVCard (vCard);

            // The file name is the contact's full name passed through MakeSafe, with a fixed
            // suffix appended.
            mime.FileName = FileNameHelper.MakeSafe (vCard.FullName) + StringResources.Get (1468967827);
            return mime;
        }

        /// <summary>
        /// Creates MimeData object.
        /// </summary>
        public MimeData CreateMimeData ()
        {
            var mime = new MimeData (new HeaderCollection ());
            mime.ContentType = ContentType.ApplicationOctetStream;
            return mime;
        }

        private static MimeMultipart _CreateMultipart ()
        {
            var mime = new MimeMultipart (new HeaderCollection ());
            // Every multipart gets a new GUID string as its boundary, so nested parts built this
            // way get distinct boundaries.
            mime.Boundary = System.Guid.NewGuid ().ToString ();
            return mime;
        }

        /// <summary>
        /// Creates MimeMixed object.
        /// </summary>
        public MimeMultipart CreateMimeMixed (MimeBase root)
        {
            MimeMultipart mime = _CreateMultipart ();
            mime.ContentType = ContentType.MultipartMixed;
            // The given root becomes the first part of the mixed container.
            mime.Parts.Add (root);
            return mime;
        }

        /// <summary>
        /// Creates MimeRelated object.
        /// </summary>
        public MimeRelated CreateMimeRelated (MimeBase root)
        {
            var mime = new MimeRelated (new HeaderCollection ());
            // The root is set before the boundary and content type.
            mime.SetRoot (root);
            mime.Boundary = System.Guid.NewGuid ().ToString ();
            mime.ContentType = ContentType.MultipartRelated;
            return mime;
        }

        /// <summary>
        /// Creates MimeAlternative object.
        /// </summary>
        public MimeAlternative CreateMimeAlternative ()
        {
            var mime = new MimeAlternative (new HeaderCollection ());
            mime.Boundary = System.Guid.NewGuid ().ToString ();
            mime.ContentType = ContentType.MultipartAlternative;
            return mime;
        }

        /// <summary>
        /// Creates MimeReport object.
        /// </summary>
        public MimeReport CreateMimeReport ()
        {
            var mime = new MimeReport (new HeaderCollection ());
            mime.Boundary = System.Guid.NewGuid ().ToString ();
            mime.ContentType = ContentType.MultipartReport;
            return mime;
        }

        /// <summary>
        /// Creates MimeSigned object.
        /// </summary>
        public MimeSigned CreateMimeSigned (MimeBase root, X509Certificate2 certificate)
        {
            var mime = new MimeSigned (new HeaderCollection ());
            // Prepare runs before the boundary, content type and root part are set. SignWith runs
            // last, after the root part is already in Parts.
            mime.Prepare ();
            mime.Boundary = System.Guid.NewGuid ().ToString ();
            mime.ContentType = ContentType.MultipartSigned;
            mime.Parts.Add (root);
            mime.SignWith (certificate);
            return mime;
        }

        internal MimePkcs7Mime CreateMimePkcs7Mime (MimeBase mime, List<X509Certificate2> certificates)
        {
            var pkcs7Mime = new MimePkcs7Mime (new HeaderCollection ());
            pkcs7Mime.ContentType = ContentType.ApplicationPkcs7Mime;
            pkcs7Mime.Prepare ();
            // The part is rendered to text, encoded with the platform default encoding, and stored
            // as Data before EncryptWith runs.
            pkcs7Mime.Data = System.Text.Encoding.Default.GetBytes (mime.Render ());
            pkcs7Mime.EncryptWith (certificates);
            return pkcs7Mime;
        }

        /// <summary>
        /// Creates Pkcs7 Signature object.
        /// </summary>
        public MimePkcs7Signature CreatePkcs7Signature (byte[] pkcs7SignatureData)
        {
            var mime = new MimePkcs7Signature (new HeaderCollection ());
            mime.ContentType = ContentType.ApplicationXPkcs7Signature;
            // The signature part gets a fixed file name and attachment disposition, with its
            // content type set to the x-pkcs7-signature variant.
            mime.FileName = StringResources.Get (1468967854);
            mime.ContentDisposition.Value = MimeDisposition.Attachment;
            mime.Data = pkcs7SignatureData;
            return mime;
        }

        /// <summary>
        /// Creates MimeText as message/rfc822.
        /// </summary>
        public MimeText CreateMimeRfc822 ()
        {
            // Reusing CreateMimeText keeps the UTF-8 encoding. The content type is then switched
            // to message/rfc822 and the disposition to inline.
            MimeText mime = CreateMimeText ();
            mime.ContentType = ContentType.MessageRfc822;
            mime.ContentDisposition.Value = MimeDisposition.Inline;
            return mime;
        }

        public MimeText CreateMimeRfc822 (IMail email) 
        {
            var mime = CreateMimeRfc822 ();
            // The email's rendered EML text becomes the text of the embedded message part.
            mime.Text = email.RenderEml ();

            return mime;
        }
    }
}
