/*
 * Converts between text and transfer encodings used in mail: escaped hex, quoted-printable and
 * Base64. Decoders turn the encoded text into bytes and then into a string through a charset
 * looked up by name, falling back to the system default encoding. Encoders go the other way, and
 * ChooseFormat picks an encoding from how many bytes exceed the 7-bit range.
 */
using System;
using System.Text;

namespace Jalmetix.StringCoding
{
    /// <summary>
    /// Provides methods for conversion between text values and string values.
    /// </summary>
    public abstract class Coding
    {
        /// <summary>
        /// Decodes the string from the "Escaped Hex" format.
        /// </summary>
        public static string GetEscapedHexString(string s, char escape)
        {
            // Each escape character followed by two hex digits becomes one char whose code is that
            // byte value, with no charset applied. An escape with fewer than two characters after
            // it throws.
            if (s == null || s.Length == 0)
                return String.Empty;
            StringBuilder d = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == escape)
                {
                    if (i + 2 >= s.Length)
                        throw new Exception("Error in QuotedPrintable string");
                    d.Append(Convert.ToChar(Convert.ToByte(s.Substring(i + 1, 2), 16)));
                    i += 2;
                    continue;
                }
                d.Append(s[i]);
            }
            return d.ToString();
        }

        /// <summary>
        /// Decodes the byte array from string (from: quotedPrintable _ subject header)
        /// </summary>
        public static byte[] GetQuotedPrintableByteArray(string s, bool convertUnderscore)
        {
            if (s == null || s.Length == 0)
                return new byte[0];
            // The buffer is sized to the input because each input character yields at most one
            // byte; an invalid escape copies its three characters one-for-one.
            byte[] d = new byte[s.Length];
            int j = 0;
            int i;
            for (i = 0; i < s.Length; ++i)
            {
                if (s[i] == '=')
                {
                    // A trailing '=' with fewer than two characters after it stops decoding, and
                    // those last characters are dropped.
                    if (i + 2 >= s.Length) break;
                    // Soft line break: decrementing j here cancels the increment below, so "=\r\n"
                    // produces no bytes.
                    if (s[i + 1] == '\r' && s[i + 2] == '\n') --j;
                    else
                    {
                        try
                        {
                            d[j] = Convert.ToByte(s.Substring(i + 1, 2), 16);
                        }
                        catch
                        {
                            // Non-hex escapes such as "=ZZ" are kept literally; j lands on the
                            // third byte and the shared increment below moves past it.
                            d[j++] = (byte)'=';
                            d[j++] = (byte)s[i + 1];
                            d[j] = (byte)s[i + 2];
                        }
                    }
                    i += 2;
                }
                else if (convertUnderscore && s[i] == '_')
                    d[j] = (byte)' ';
                else
                    d[j] = (byte)s[i];
                ++j;
            }
            byte[] ret = new byte[j];
            Array.Copy(d, ret, j);
            return ret;
        }

        /// <summary>
        /// Decodes the byte array from base64 string
        /// </summary>
        public static byte[] GetBase64ByteArray(string s)
        {
            return Convert.FromBase64String(s);
        }

        /// <summary>
        /// A null or unknown charset name falls back to Encoding.Default instead of throwing.
        /// </summary>
        static Encoding GetEncoding(string charset)
        {
            try { return Encoding.GetEncoding(charset); }
            catch { return Encoding.Default; }
        }

        /// <summary>
        /// Decodes a quoted-printable string.
        /// </summary>
        /// <param name="s">s -Quoted-printable string.</param>
        public static string DecodeQuotedPrintable(string s, string charset, bool convertUnderscore)
        {
            if (s == null)
                return null;
            byte[] DecodedBytes = GetQuotedPrintableByteArray(s, convertUnderscore);
            Encoding decoder = GetEncoding(charset);
            return decoder.GetString(DecodedBytes);
        }

        /// <summary>
        /// Decodes a Base64 string.
        /// </summary>
        /// <param name="s">s -Base64 string.</param>
        public static string DecodeBase64(string s, string charset)
        {
            if (s == null)
                return null;
            byte[] DecodedBytes = Convert.FromBase64String(s);
            Encoding decoder = GetEncoding(charset);
            return decoder.GetString(DecodedBytes);
        }

        /// <summary>
        /// Converts string to base64 string
        /// </summary>
        public static string EncodeBase64(string s, string charset)
        {
            Encoding encoding = GetEncoding(charset);
            return EncodeBase64(s, encoding);
        }
        /// <summary>
        /// Converts string to base64 string
        /// </summary>
        public static string EncodeBase64(string s, Encoding encoding)
        {
            if (s == null)
                return null;
            byte[] data = encoding.GetBytes(s);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Base64 encodes a byte array
        /// </summary>
        public static string EncodeBase64(byte[] data, int lineLength)
        {
            if (data == null)
                return null;
            // A lineLength of -1 means no line wrapping.
            if (lineLength == -1)
                return Convert.ToBase64String(data);
            StringBuilder ret = new StringBuilder(Convert.ToBase64String(data));
            // The step is lineLength + 2 to skip the CRLF just inserted. Ten Base64 chars at
            // length 4 become "abcd\r\nefgh\r\nij". When the length is an exact multiple, the <=
            // test also appends a trailing CRLF.
            for (int i = lineLength; i <= ret.Length; i += lineLength + 2)
                ret.Insert(i, "\r\n");
            return ret.ToString();
        }
        /// <summary>
        /// Base64 encodes a byte array
        /// </summary>
        public static string EncodeBase64(byte[] data)
        {
            return EncodeBase64(data, -1);
        }

        /// <summary>
        /// Selects a mime encoding based on binary data
        /// </summary>
        public static MimeEncoding ChooseFormat(byte[] data)
        {
            // An empty array gives Bit7. For ten bytes, four high bytes give QuotedPrintable,
            // since 4 < 5, while five give Base64.
            int badCharCount = 0;
            for (int i = 0; i < data.Length; i++)
                if (data[i] > 127) badCharCount++;
            if (badCharCount == 0) return MimeEncoding.Bit7;
            else if (badCharCount < data.Length / 2) return MimeEncoding.QuotedPrintable;
            else return MimeEncoding.Base64;
        }

        /// <summary>
        /// Encodes binary data to string with given format
        /// </summary>
        public static string Encode(byte[] data, MimeEncoding format)
        {
            // Only Base64 and QuotedPrintable are handled; Bit7 and Bit8, including a Bit7 result
            // from ChooseFormat, throw FormatException.
            switch (format)
            {
                case MimeEncoding.Base64:
                    return Coding.EncodeBase64(data);
                case MimeEncoding.QuotedPrintable:
                    return Coding.EncodeQuotedPrintable(data);
                default:
                    throw new FormatException();
            }
        }

        /// <summary>
        /// Converts byte array to Quoted Printable string
        /// </summary>
        public static string EncodeQuotedPrintable(byte[] data)
        {
            if (data == null)
                return null;
            StringBuilder ret = new StringBuilder(data.Length);
            // Only bytes above 127 and '=' are escaped, and all of these are 0x3D or higher, so
            // the unpadded hex from Convert.ToString is always two digits, e.g. 0xE9 gives "=E9".
            // No line wrapping is applied and CR/LF pass through unchanged.
            for (int i = 0; i < data.Length; i++)
                if (data[i] <= 127 && data[i] != (byte)'=')
                    ret.Append((char)(data[i]));
                else
                {
                    ret.Append('=');
                    ret.Append(Convert.ToString(data[i], 16).ToUpper());
                }
            return ret.ToString();
        }
    }
}
