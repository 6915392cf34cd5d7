using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using Limilabs.Mail.DKIM;
using Limilabs.Mail.Appointments;
using Limilabs.Mail.Headers;
using Limilabs.Mail;

namespace Limilabs.Mail.MIME {
	/// <summary>
	/// Factory class for constructing MimeParts
	/// </summary>
	public class MimeFactory {
		/// <summary>
		/// This state is shared between calls and reset by each Parse, so one instance must not
		/// parse two documents at once.
		/// </summary>
		private string headerText;
		private MailString messageText;

		/// <summary>
		/// Makes sure headerText is always found
		/// </summary>
		/// <param name="mailMessage">The string to separate headerText from messageText</param>
		private void initializeHeaderAndMessageText(MailString mailMessage) {
			// Resetting old values
			headerText = null;
			messageText = null;

            // The order decides the split. A leading CRLF or LF means there are no headers, so
            // headerText stays null. After that, the first CRLFCRLF wins over any LFLF. For "A:
            // b\r\n\r\nbody" the index is 4, the header is "A: b\r\n" (6 chars) and the body
            // starts at 8. For "A: b\n\nbody" the header is "A: b\n" and the body starts at 6.
            if(isStartingWithCrLf(mailMessage)) {
				return;
			} else if(isStartingWithLf(mailMessage)) {
				return;
			} else if(isUsingLineBreakCrLfCrLf(mailMessage)) {
				return;
			} else if(isUsingLineBreakLfLf(mailMessage)) {
				return;
			}

			// Nothing matched. Only headerText was present
			headerText = mailMessage.GetPart();
		}


		#region " isUsing.... "

		private bool isStartingWithCrLf(MailString mailMessage) {
			if(mailMessage.StartsWith("\r\n")) {
				messageText = mailMessage.Substring(2);
				return true;
			}

			return false;
		}

		private bool isStartingWithLf(MailString mailMessage) {
			if(mailMessage.StartsWith("\n")) {
				messageText = mailMessage.Substring(1);
				return true;
			}

			return false;
		}

		private bool isUsingLineBreakLfLf(MailString mailMessage) {
			int index = mailMessage.IndexOf("\n\n");
			if(index == -1) {
				return false;
			}
			headerText = (string)mailMessage.Substring(0, index + 1);
			messageText = mailMessage.Substring(index + 2);
			return true;
		}

		private bool isUsingLineBreakCrLfCrLf(MailString mailMessage) {
			int index = mailMessage.IndexOf("\r\n\r\n");
			if(index == -1) {
				return false;
			}
			headerText = (string)mailMessage.Substring(0, index + 2);
			messageText = mailMessage.Substring(index + 4);
			return true;
		}
		#endregion
        


		/// <summary>
		/// Parses a Mime Document including both the headers and the rest of the text
		/// </summary>
		/// <param name="document">The full document including headers and body</param>
		/// <returns>A single MimeBase that might have multible children parts</returns>
		internal MimeBase Parse(MailString document) {
			initializeHeaderAndMessageText(document);

			ContentTypeHeader contentTypeHeader = new ContentTypeHeader();
			HeaderCollection headerCollection = HeaderCollection.Parse(headerText);
			// Adding the header object is what makes contentTypeHeader.Value reflect the parsed
			// Content-Type.
			headerCollection.Set(contentTypeHeader);

			MimeBase returnResult = parseProperMime(contentTypeHeader.Value, headerCollection);
			if(messageText != null) {
				returnResult.ParseBody(messageText);
			}
			// This runs for every part. Nested parts come back through
			// MimeMultipart.UpdateMimeParts, so each part carrying a DKIM-Signature header gets
			// its own body hash.
			returnResult.BodyHash = calculateBodyHash(returnResult, messageText);

			return returnResult;
		}

		private static byte[] calculateBodyHash(MimeBase mimePart, MailString body) {
			// Parts without a DKIM-Signature header get a null body hash.
			string dkimHeader = mimePart.Headers["DKIM-Signature"];
			if(dkimHeader == null) {
				return null;
			}
			DKIMSignatureInfo sigInfo = new DkimSignatureParser().Parse(dkimHeader);
			DKIMHashAlgorithm hashAlgorithm = sigInfo.HashAlgorithm;
			CanonicalizationType canonicalization = sigInfo.BodyCanonicalization;
			int? length = sigInfo.Length;
			return new DkimBodyParser((string)body, length).Hash(hashAlgorithm, canonicalization);
		}

		private static MimeBase parseProperMime(Limilabs.Mail.Headers.ContentType contentType, HeaderCollection headerCollection) {
			// Exact content types are tested before the top-level type checks. That keeps
			// message/delivery-status out of the Message branch and application/pkcs7-mime out of
			// MimeData. A missing content type or RTF yields MimeText. An unknown multipart subtype
			// yields MimeMultipart, and any other top-level type yields MimeData.
			if(contentType == Limilabs.Mail.Headers.ContentType.MessageDeliveryStatus
				|| contentType == Limilabs.Mail.Headers.ContentType.MessageXDeliveryStatus) {
				// Delivery-Status
				return new MimeDeliveryStatusNotification(headerCollection);
			} else if(contentType == Limilabs.Mail.Headers.ContentType.MessageDispositionNotification) {
				// Message-Disposition
				return new MimeMessageDispositionNotification(headerCollection);
			} else if(contentType == Limilabs.Mail.Headers.ContentType.TextCalendar) {
				// Calendar-Invitation
				return new MimeCalendar(headerCollection);
			} else if(contentType == Limilabs.Mail.Headers.ContentType.ApplicationMsTnef) {
				// TNEF-Parser
				return new MimeMsTnef(headerCollection);
			} else if(contentType == Limilabs.Mail.Headers.ContentType.ApplicationPkcs7Mime 
				|| contentType == Limilabs.Mail.Headers.ContentType.ApplicationXPkcs7Mime) {
				// PKCS #7
				return new MimeEnvelope(headerCollection);
			} else if(contentType == Limilabs.Mail.Headers.ContentType.ApplicationPkcs7Signature
				|| contentType == Limilabs.Mail.Headers.ContentType.ApplicationXPkcs7Signature) {
				// PKCS #7
				return new MimePkcs7Signature(headerCollection);
			} else if(contentType == Limilabs.Mail.Headers.ContentType.TextVCard
				|| contentType == Limilabs.Mail.Headers.ContentType.TextXVCard) {
				// Business card
				return new MimeVCard(headerCollection);
			} else if(contentType == Limilabs.Mail.Headers.ContentType.ApplicationMacBinhex40) {
				// BinHex
				return new MimeBinHex(headerCollection);
			} else if(contentType == Limilabs.Mail.Headers.ContentType.ApplicationAppleFile) {
				// AppleSingle
				return new MimeAppleSingle(headerCollection);
			} else if(contentType == Limilabs.Mail.Headers.ContentType.MessagePartial) {
				// Fragment of a larger message (RFC 2046 5.2.2)
				return new MimeMessagePartial(headerCollection);
			} else if(contentType == null
				|| contentType.MimeType == MimeType.Message
				|| contentType.MimeType == MimeType.Text
				|| Limilabs.Mail.Headers.ContentType.IsRtf(contentType)) {
				// Text
				return new MimeText(headerCollection);
			} else if(contentType.MimeType == MimeType.Multipart) {
				// Related
				if(contentType.MimeSubtype == MimeSubtype.Related) {
					return new MimeRelated(headerCollection);
					// Alternative
				} else if(contentType.MimeSubtype == MimeSubtype.Alternative) {
					return new MimeAlternative(headerCollection);
					// Mixed
				} else if(contentType.MimeSubtype == MimeSubtype.Mixed) {
					return new MimeMixed(headerCollection);
					// Digest
				} else if(contentType.MimeSubtype == MimeSubtype.Digest) {
					return new MimeDigest(headerCollection);
					// Report
				} else if(contentType.MimeSubtype == MimeSubtype.Report) {
					return new MimeReport(headerCollection);
					// Mime-Signed
				} else if(contentType.MimeSubtype == MimeSubtype.Signed) {
					return new MimeSigned(headerCollection);
				} else {
					// Multipart, no subtype match
					return new MimeMultipart(headerCollection);
				}
			} else {
				// Data
				return new MimeData(headerCollection);
			}
		}
        
		/// <summary>
		/// Creates a MimeText object
		/// </summary>
		public MimeText CreateMimeText() {
			MimeText mimeText = new MimeText(new HeaderCollection());
			// Going through the Encoding property also writes the charset parameter.
			mimeText.Encoding = System.Text.Encoding.UTF8;
			mimeText.ContentType = Limilabs.Mail.Headers.ContentType.TextPlain;
			return mimeText;
		}

		/// <summary>
		/// Creates a text/plain MimeText holding <paramref name="text"/>
		/// </summary>
		public MimeText CreateMimeText(string text) {
			MimeText mimeText = CreateMimeText();
			mimeText.Text = text;
			return mimeText;
		}

        /// <summary>
		/// Creates a MimeCalendar object
		/// </summary>
		public MimeCalendar CreateMimeCalendar() {
            MimeCalendar calendar = new MimeCalendar(new HeaderCollection());
            calendar.ContentType = Limilabs.Mail.Headers.ContentType.TextCalendar;
            // charset and the default REQUEST method are set after ContentType is assigned.
            calendar.ContentTypeHeader["charset"] = "UTF-8";
            calendar.ContentTypeMethod = "REQUEST";
            calendar.Headers.Add("Content-Class", "urn:content-classes:calendarmessage");

			return calendar;
		}

        internal MimeCalendar CreateMimeCalendar(Limilabs.Mail.Appointments.Appointment appointment) {
            var calendar = CreateMimeCalendar();
            calendar.SetAppointment(appointment);
            // The appointment's method replaces the REQUEST default. A null Method clears it.
            calendar.ContentTypeMethod = appointment.Method == null ? null : appointment.Method.Name;
            return calendar;
        }

		/// <summary>
		/// Creates a MimeData object
		/// </summary>
		public MimeData CreateMimeData() {
			MimeData mimeData = new MimeData(new HeaderCollection());
            mimeData.ContentType = Limilabs.Mail.Headers.ContentType.ApplicationOctetStream;
			return mimeData;
		}

		/// <summary>
		/// Creates the part class that parsing makes for <paramref name="contentType"/>: a
		/// MimeText for text, a MimeData for a file.
		/// </summary>
		public MimeData CreateMimeData(Limilabs.Mail.Headers.ContentType contentType) {
			MimeData mimeData = (MimeData)parseProperMime(contentType, new HeaderCollection());
			mimeData.ContentType = contentType;
			return mimeData;
		}

		/// <summary>
		/// Creates a MimeMultipart object
		/// </summary>
		private static MimeMultipart CreateMimeMultipart() {
			MimeMultipart mimeMultipart = new MimeMultipart(new HeaderCollection());
			// A new GUID for each part keeps the boundaries of nested multiparts distinct. Callers
			// set ContentType themselves.
			mimeMultipart.Boundary = Guid.NewGuid().ToString();
			return mimeMultipart;
		}

		/// <summary>
		/// Creates a MimeMultipart object
		/// </summary>
		/// <param name="root">The first part of the multipart</param>
		public MimeMultipart CreateMimeMixed(MimeBase root) {
			MimeMultipart mimeMultipart = CreateMimeMultipart();
            mimeMultipart.ContentType = Limilabs.Mail.Headers.ContentType.MultipartMixed;
			mimeMultipart.Parts.Add(root);
			return mimeMultipart;
		}

		/// <summary>
		/// Creates a MimeRelated object
		/// </summary>
		/// <param name="root">The root part of the related message</param>
		public MimeRelated CreateMimeRelated(MimeBase root) {
			MimeRelated mimeRelated = new MimeRelated(new HeaderCollection());
			// Adding through AddToParts makes this part both Parts[0] and Root.
			mimeRelated.AddToParts(root);
			mimeRelated.Boundary = Guid.NewGuid().ToString();
            mimeRelated.ContentType = Limilabs.Mail.Headers.ContentType.MultipartRelated;
			return mimeRelated;
		}

		/// <summary>
		/// Creates a MimeAlternative object
		/// </summary>
		public MimeAlternative CreateMimeAlternative() {
			MimeAlternative mimeAlternative = new MimeAlternative(new HeaderCollection());
			mimeAlternative.Boundary = Guid.NewGuid().ToString();
            mimeAlternative.ContentType = Limilabs.Mail.Headers.ContentType.MultipartAlternative;
			return mimeAlternative;
		}

		/// <summary>
		/// Creates a MimeReport object
		/// </summary>
		public MimeReport CreateMimeReport() {
			MimeReport mimeReport = new MimeReport(new HeaderCollection());
			mimeReport.Boundary = Guid.NewGuid().ToString();
            mimeReport.ContentType = Limilabs.Mail.Headers.ContentType.MultipartReport;
			return mimeReport;
		}

		/// <summary>
		/// Creates a MimeSigned object
		/// </summary>
		/// <param name="root">The part to sign</param>
		/// <param name="certificate">The certificate used for signing</param>
		public MimeSigned CreateMimeSigned(MimeBase root, X509Certificate2 certificate) {
			MimeSigned mimeSigned = new MimeSigned(new HeaderCollection());
			// The part to sign must be in Parts[0] before SignWith runs. Signing reads
			// Parts[0].RenderFinal() and removes every later part.
			mimeSigned.SetDefaultsForPkcs7Mime();
			mimeSigned.Boundary = Guid.NewGuid().ToString();
            mimeSigned.ContentType = Limilabs.Mail.Headers.ContentType.MultipartSigned;

			mimeSigned.Parts.Add(root);

			// Will add a "PKCS signature" part to the list of parts
			mimeSigned.SignWith(certificate);
			return mimeSigned;
		}

		/// <summary>
		/// Creates a MimeEnvelope object, which contains the <paramref name="document"/> encoded by public keys in <paramref name="certificates"/>
		/// </summary>
		/// <param name="document">The part to encode</param>
		/// <param name="certificates">The recipients' certificates</param>
		internal MimeEnvelope Encode(MimeBase document, List<X509Certificate2> certificates) {
			MimeEnvelope mimePkcs7 = new MimeEnvelope(new HeaderCollection());
			mimePkcs7.ContentType = Limilabs.Mail.Headers.ContentType.ApplicationPkcs7Mime;
			mimePkcs7.SetDefaultsForPkcs7();

			// RawText is turned into bytes with the system default code page before encryption.
			mimePkcs7.Data = System.Text.Encoding.Default.GetBytes(document.RenderFinal());
			mimePkcs7.Encrypt(certificates);
			return mimePkcs7;
		}

		/// <summary>
		/// Creates a MimeData object, which contains a pkcs7 signature data
		/// </summary>
		/// <param name="pkcs7SignatureData">The encoded signature</param>
		public MimePkcs7Signature CreatePkcs7Signature(byte[] pkcs7SignatureData) {
			MimePkcs7Signature mimeData = new MimePkcs7Signature(new HeaderCollection());
			// The signature is attached as smime.p7s with type application/x-pkcs7-signature.
			// MimeFactory.Parse maps that type back to MimePkcs7Signature.
			mimeData.ContentType = Limilabs.Mail.Headers.ContentType.ApplicationXPkcs7Signature;
			mimeData.FileName = "smime.p7s";
			mimeData.ContentDisposition.Value = MimeDisposition.Attachment;
			mimeData.Data = pkcs7SignatureData;
			return mimeData;
		}

		/// <summary>
		/// Creates a MimeText in which you can wrap your own mime-encoded mail message. Use
		/// <see cref="CreateMimeRfc822(IMail)"/> if you just have an <see cref="IMail"/>
		/// that you want to wrap inside this MimeText.
		/// </summary>
		public MimeText CreateMimeRfc822() {
			MimeText mimeText = CreateMimeText();
			// CreateMimeText has already set the UTF-8 charset. Only the content type and
			// disposition are changed here.
			mimeText.ContentType = Limilabs.Mail.Headers.ContentType.MessageRfc822;
			mimeText.ContentDisposition.Value = MimeDisposition.Inline;
			return mimeText;
		}

		/// <summary>
		/// Creates a <see cref="MimeText"/> in which you can wrap your own mime-encoded <see cref="IMail"/>
		/// message.
		/// </summary>
		public MimeText CreateMimeRfc822(IMail email) {
			MimeText mimeText = CreateMimeRfc822();
            // email is dereferenced, so it must not be null.
            mimeText.Text = email.RenderEml();
			return mimeText;
		}
	}
}
