/*
 * Converts header text to and from RFC 2047 encoded words and folds long header lines. Decode
 * finds each encoded word with a regex and rebuilds it through Base64 or QuotedPrintable according
 * to its B or Q flag. Encode picks plain, Q or B form from how many bytes of the charset-encoded
 * text exceed 127, and wraps the result in one encoded word. FoldString works separately on
 * finished text.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Limilabs.Mail.Encoding2;
using Limilabs.Mail.Headers.Constants;

namespace Limilabs.Mail.Headers
{
    public abstract class HeaderCoding
    {
        #region Decoding

        /// <summary>
        /// \G anchors each match where the previous one ended, so group 4 is the text before an
        /// encoded word, 1 the charset, 2 the B/Q flag, 3 the payload. Text after the last encoded
        /// word is not matched and stays as is.
        /// </summary>
        static readonly Regex _encodedWordRegex = new Regex(@"\G(?<4>.*?)=\?(?<1>.*?)\?(?<2>[qQbB])\?(?<3>.*?)\?=", RegexOptions.ExplicitCapture | RegexOptions.Compiled);

        static readonly Regex _whitespaceRegex = new Regex(@"^\s+$", RegexOptions.ExplicitCapture | RegexOptions.Compiled);

        static string EvaluateMatch(Match m) {
            var sb = new StringBuilder();

            // Whitespace-only text between encoded words is dropped so adjacent words join; any
            // other text is kept.
            if (!_whitespaceRegex.IsMatch(m.Groups[4].Value)) {
                sb.Append(m.Groups[4].Value);
            }
            TransferCoding codeing;

            switch (m.Groups[2].Value.ToLower()[0]) {
                case 'b':
                    codeing = new Base64();
                    break;

                // Q words write spaces as '_', hence UnderscoreIsSpace.
                case 'q':
                    codeing = new QuotedPrintable {
                        UnderscoreIsSpace = true
                    };
                    break;

                default:
                    throw new MailException("Unsupported encoding.");
            }

            var encoding = m.Groups[1].Value;
            sb.Append(codeing.Decode(m.Groups[3].Value, encoding));

            return sb.ToString();
        }

        /// <summary>
        /// Converts MIME encoded string to it's decoded form according to RFC 2047.
        /// </summary>
        /// <param name="s">MIME encoded string, for example : "=?iso-8859-1?Q?Caf=E9?="</param>
        /// <returns></returns>
        /// <example>
        /// <code>
        /// string decoded = HeaderCoding.Decode("=?iso-8859-1?Q?Caf=E9?=");
        /// </code>
        /// </example>
        public static string Decode(string s) {
            if (string.IsNullOrEmpty(s)) {
                return s;
            }

            // Any exception from matching or decoding is rethrown as MailException with the
            // original kept as inner exception.
            try {
                return _encodedWordRegex.Replace(s, EvaluateMatch);
            } catch (Exception e) {
                throw new MailException(e.Message, e);
            }
        }

        #endregion

        #region Encoding

        /// <summary>
        /// Example: 10 bytes with 2 above 127 give Q, since 2 &lt; 10/2; with 5 it is Base64.
        /// Integer division matters: 3 bytes with 1 high give 1 &lt; 1, false, so Base64.
        /// </summary>
        static HeaderEncoding ChooseEncoding(byte[] data) {
            var symbolsOver127 = 0;

            for (var i = 0; i < data.Length; i++) {
                if (data[i] > 127) {
                    symbolsOver127++;
                }
            }
            if (symbolsOver127 == 0) {
                return HeaderEncoding.Bit7;
            }

            if (symbolsOver127 < (data.Length / 2)) {
                return HeaderEncoding.QuotedPrintable;
            }

            return HeaderEncoding.Base64;
        }

        /// <summary>
        /// Encodes header value to RFC2047 encoding if necessary.
        /// </summary>
        /// <param name="header">string to be encoded</param>
        /// <param name="encoding">encoding to be used</param>
        /// <returns>Encoded header value</returns>
        public static string Encode(string header, Encoding encoding) {
            if (header == null) {
                throw new ArgumentNullException("header");
            }
            if (encoding == null) {
                throw new ArgumentNullException("encoding");
            }

            var data = encoding.GetBytes(header);
            var headerEncoding = ChooseEncoding(data);

            string dataToAdd;
            char type;

            switch (headerEncoding) {
                // The B form re-encodes the string with the same charset, producing the same bytes
                // as data.
                case HeaderEncoding.Base64:
                    var ctr = new Base64();
                    dataToAdd = ctr.EncodeString(header, encoding);
                    type = 'B';
                    break;

                case HeaderEncoding.QuotedPrintable:
                    dataToAdd = EncodeQ(data);
                    type = 'Q';
                    break;

                // Bit7 means no byte above 127, so the header is returned unencoded.
                default:
                    return header;
            }

            // No folding or length limit is applied here; the whole value becomes a single encoded
            // word.
            return string.Format("=?{0}?{1}?{2}?=", encoding.BodyName, type, dataToAdd);
        }

        /// <summary>
        /// Space becomes '_'; bytes above 127 and '?', '=', '_' become '=' plus hex. Every escaped
        /// byte is at least 0x3D, so the hex always has two digits, e.g. '?' gives '=3F'.
        /// </summary>
        static string EncodeQ(byte[] Fd) {
            if (Fd == null) {
                return null;
            }

            var sb = new StringBuilder(Fd.Length);

            var escapeSequence = new[] { '?', '=', '_' };

            for (var i = 0; i < Fd.Length; i++) {
                if (Fd[i] == 32) //space -> replace by "_"
                {
                    sb.Append('_');
                }
                //non PRINTABLE, UNSAFE IN HEADER, IN SEQUENCE TO ENCODE ->  replace by "="+ hex
                else if (Fd[i] > 127 || Array.IndexOf(escapeSequence, (char)Fd[i]) != -1) {
                    sb.Append('=');
                    sb.Append(Convert.ToString(Fd[i], 16).ToUpper());
                } else {
                    sb.Append((char)Fd[i]); //ok, print as is
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Folds text longer than a header line (78 characters) at its spaces, so that no line
        /// grows past it where a space allows.
        /// </summary>
        public static string FoldString(string text) {
            // Text of 78 characters or fewer, or null, is returned unchanged.
            if (text == null || text.Length <= 78) {
                return text;
            }
            var sb = new StringBuilder();
            var lineLength = 0;
            // Splits on single spaces, so a word longer than 78 still sits alone on its line.
            // Continuation lines start with one space, counted in lineLength. Example: at 75, a
            // 5-character word needs 81, so a break is added and the count becomes 6.
            foreach (var word in text.Split(' ')) {
                if (lineLength > 0 && lineLength + 1 + word.Length > 78) {
                    sb.Append("\r\n ");
                    lineLength = 1;
                } else if (sb.Length > 0) {
                    sb.Append(' ');
                    lineLength++;
                }
                sb.Append(word);
                lineLength += word.Length;
            }
            return sb.ToString();
        }

        #endregion
    }
}
