using System;
using System.Text;
using Limilabs.Mail.Encoding2;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail
{
    /// <summary>
    /// The bytes of a part and their Content-Transfer-Encoding. Unless one is given, the encoding
    /// is chosen from the bytes: 7bit for ASCII text in CRLF lines of at most 998 characters,
    /// quoted-printable for text with few other bytes, Base64 for the rest.
    /// </summary>
    [Serializable]
    internal class EncodedBuffer
    {
        private readonly byte[] _raw;
        private readonly MimeEncoding _encoding;

        public EncodedBuffer(byte[] raw) : this(raw, Choose(raw))
        {
        }

        public EncodedBuffer(byte[] raw, MimeEncoding encoding)
        {
            _raw = raw;
            _encoding = encoding;
        }

        public byte[] GetRaw()
        {
            return _raw;
        }

        public MimeEncoding GetEncoding()
        {
            return _encoding;
        }

        /// <summary>
        /// The body text as it is written in the message.
        /// </summary>
        public string GetEncodedBytes()
        {
            if (_encoding == MimeEncoding.Base64)
                return new Base64().EncodeBytes(_raw);
            if (_encoding == MimeEncoding.QuotedPrintable)
                return new QuotedPrintable().EncodeBytes(_raw);
            return Encoding.UTF8.GetString(_raw);
        }

        /// <summary>
        /// Decodes a parsed body: Base64 and quoted-printable text is decoded, any other encoding
        /// keeps the text's bytes.
        /// </summary>
        public static EncodedBuffer Create(MailString body, MimeEncoding encoding)
        {
            string text = body.GetPart();
            byte[] raw;
            if (encoding == MimeEncoding.Base64)
                raw = new Base64().DecodeFromString(text);
            else if (encoding == MimeEncoding.QuotedPrintable)
                raw = new QuotedPrintable().DecodeFromString(ToCrLf(text));
            else
                raw = Encoding.UTF8.GetBytes(text);
            return new EncodedBuffer(raw, encoding);
        }

        private static string ToCrLf(string text)
        {
            return text.Replace("\r\n", "\n").Replace("\n", "\r\n");
        }

        private static MimeEncoding Choose(byte[] data)
        {
            int other = 0;
            bool sevenBit = true;
            int lineLength = 0;
            for (int i = 0; i < data.Length; i++)
            {
                byte b = data[i];
                if (b == '\r' && i + 1 < data.Length && data[i + 1] == '\n')
                {
                    i++;
                    lineLength = 0;
                    continue;
                }
                if (b > 126 || (b < 32 && b != '\t'))
                {
                    sevenBit = false;
                    other++;
                }
                if (++lineLength > 998)
                    sevenBit = false;
            }
            if (sevenBit)
                return MimeEncoding.Bit7;
            return other * 3 < data.Length ? MimeEncoding.QuotedPrintable : MimeEncoding.Base64;
        }
    }
}
