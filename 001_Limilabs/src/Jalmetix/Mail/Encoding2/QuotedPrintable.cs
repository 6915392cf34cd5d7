/*
 * Decodes and encodes quoted-printable transfer data. Decoding turns =XX escapes into bytes, drops
 * soft line breaks, and can map '_' to space for header words. Encoding keeps printable ASCII and
 * CRLF pairs, escapes other bytes as =XX, and inserts soft breaks so lines stay at most 76
 * characters.
 */
using System;
using System.Text;

namespace Limilabs.Mail.Encoding2
{
    internal class QuotedPrintable : TransferCoding
    {
        #region public properties

        /// <summary>
        /// Gets or sets whether underscore '_' should be decoded to space ' ' when decoding QP encoded text.
        /// </summary>
        /// <remarks>This is needed for some RFC2047  headers (not allowed to use whitespace).</remarks>
        public bool UnderscoreIsSpace {
            get { return underscoreIsSpace; }
            set { underscoreIsSpace = value; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// The buffer is sized to the input length; no branch writes more bytes than characters it
        /// consumes, so it cannot overflow, and the result is cut to the count actually written.
        /// </summary>
        public override byte[] DecodeFromString(string text) {
            if (string.IsNullOrEmpty(text)) {
                return new byte[0];
            }

            var decoded = new byte[text.Length];
            var actual = 0;

            int i;
            for (i = 0; i < text.Length; i++) {
                if (text[i] == '=') // the QP character
                {
                    // An '=' with fewer than two characters after it ends decoding, and those
                    // trailing characters are not written.
                    if (i + 2 >= text.Length) {
                        break;
                    }

                    // Soft line break '=\r\n': the decrement cancels the increment at the loop
                    // end, so nothing is written.
                    if (text[i + 1] == '\r' && text[i + 2] == '\n') {
                        actual--;
                    } else {
                        try {
                            decoded[actual] = Convert.ToByte(text.Substring(i + 1, 2), 16);
                        } catch {
                            decoded[actual++] = 0x3d; //= 
                            decoded[actual++] = (byte)text[i + 1];
                            decoded[actual] = (byte)text[i + 2];
                        }
                    }

                    i += 2;
                } else if (underscoreIsSpace && text[i] == '_') {
                    decoded[actual] = 32; // ' '
                } else {
                    decoded[actual] = (byte)text[i];
                }

                actual++;
            }

            var result = new byte[actual];
            Array.Copy(decoded, result, actual);

            return result;
        }

        public override string Decode(string aData, string encoding) {
            if (aData == null) {
                return null;
            }

            var data = DecodeFromString(aData);
            var enc = GetEncoding(encoding);

            return enc.GetString(data);
        }

        /// <summary>
        /// Emits a soft break before an addition that would take the line past 75 characters.
        /// Example: at 74, a 3-character escape gives 77, so '=\r\n' is written and the count
        /// becomes 3.
        /// </summary>
        void WrapLine(StringBuilder text, ref int lineLength, int numberOfCharsToAdd) {
            if ((lineLength + numberOfCharsToAdd) > 75) {
                text.Append("=\r\n");
                lineLength = 0;
            }
            lineLength += numberOfCharsToAdd;
        }

        public override string EncodeBytes(byte[] aData) {
            if (aData == null) {
                return null;
            }

            var text = new StringBuilder(aData.Length);
            var lineLength = 0;

            for (var i = 0; i < aData.Length; i++) {
                // Bytes 32 to 127 other than '=', plus tab, pass through literally.
                if (((aData[i] >= 32) && (aData[i] <= 127) && (aData[i] != (byte)'=')) || (aData[i] == '\t')) {
                    WrapLine(text, ref lineLength, 1);
                    text.Append((char)aData[i]);
                } else if ((i < aData.Length - 1) && aData[i] == '\r' && aData[i + 1] == '\n') {
                    text.Append((char)aData[i++]);
                    text.Append((char)aData[i]);
                    lineLength = 0;
                } else {
                    WrapLine(text, ref lineLength, 3);
                    text.Append('=');
                    // Convert.ToString drops leading zeros, so bytes below 0x10 get one added:
                    // 0x0A becomes '=0A'.
                    if (aData[i] < 0x10) {
                        text.Append('0');
                    }
                    text.Append(Convert.ToString(aData[i], 0x10).ToUpper());
                }
            }
            return text.ToString();
        }

        #endregion
    }
}
