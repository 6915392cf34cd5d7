/*
 * Turns header text into one encoded word when its bytes in the given charset are not all 7-bit.
 * Encode gets the bytes and lets Encoding choose Bit7, quoted-printable or Base64 with the same
 * byte count used for decoding. For Bit7 it returns the text unchanged. Otherwise it joins a
 * charset prefix from TransferEncodingHeader, the output of a coder from a shared factory, and the
 * closing marker.
 */
using System.Text;
using Limilabs.Mail.Headers.Constants;

namespace Limilabs.Mail.Headers
{
    public abstract class HeaderEncoder
    {
        protected HeaderEncoder() { }


        /// <summary>
        /// fabryka encoderów
        /// </summary>
        private static readonly CoderFactory _encoderFactory = new CoderFactory();

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/cc472912.aspx
        /// </summary>
        internal static HeaderEncoding Encoding(byte[] bytes)
        {
            int unsafeBytes = 0;
            bool bit7Safe = true;
            for (int i = 0; i < bytes.Length; i++)
            {
                byte b = bytes[i];
                if (!MailConstants.Is7Bit(b))
                    bit7Safe = false;
                if (!MimeUtils.IsSafeHeaderByte(b))
                    unsafeBytes++;
            }
            if (bit7Safe)
                return HeaderEncoding.Bit7;

            // Quoted-printable is kept while raw length plus two per unsafe byte stays under 130%
            // of the raw length; an empty array never reaches this and stays Bit7.
            if ((bytes.Length + unsafeBytes * 2f) < bytes.Length * 1.30f)
                return HeaderEncoding.QuotedPrintable;

            return HeaderEncoding.Base64;
        }

        /// <summary>
        /// Przygotowuje tekst do zakodowania.
        /// </summary>
        public static string Encode(string text, Encoding encoding)
        {
            if(string.IsNullOrEmpty(text))
                return text;

            MailException.ThrowIfNull(encoding, "encoding");

            byte[] bytes = encoding.GetBytes(text);

            HeaderEncoding transferEncoding = Encoding(bytes);

            // Bit7 has to return here, because TransferEncodingHeader throws for it.
            if (transferEncoding == HeaderEncoding.Bit7)
                return text;

            ICoder encoder = _encoderFactory.Create(transferEncoding);

            string str = TransferEncodingHeader(encoding, transferEncoding);

            return str + encoder.Encode(bytes) + MailConstants.QEncoder_EndHeader;
        }

        private static string TransferEncodingHeader(Encoding encoding, HeaderEncoding transferEncoding)
        {
            switch (transferEncoding)
            {
                case HeaderEncoding.Base64:
                    // The charset's BodyName fills the template as the encoded word's charset.
                    return string.Format(MailConstants.BEncoder_WordTemplate, encoding.BodyName);
                case HeaderEncoding.QuotedPrintable:
                    return string.Format(MailConstants.QEncoder_WordTemplate, encoding.BodyName);
                case HeaderEncoding.Bit7:
                default:
                    throw new MailException("Niepoprawny transfer encoding {0}", transferEncoding);
            }
        }

    }
}
