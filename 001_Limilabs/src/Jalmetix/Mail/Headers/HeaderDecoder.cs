/*
 * Decodes MIME encoded words in header text, and picks a transfer encoding for raw header bytes.
 * Decode runs one regex replace over the text. For each encoded word, the evaluator asks a shared
 * coder factory for a decoder by the B or Q type letter and puts the decoded text in its place. It
 * drops the whitespace in front when another encoded word ends right before it. Encoding sorts a
 * byte array into 7-bit, quoted-printable or Base64 by counting its bytes.
 */
using System.Text.RegularExpressions;
using System.Text;
using Limilabs.Mail.Headers.Constants;

namespace Limilabs.Mail.Headers
{
    
    public abstract class HeaderDecoder
    {

        protected HeaderDecoder() { }


        
        /// <summary>
        /// Expresja do dopasowania nagłówków.
        /// /s = ws_tab , /S = przeciwnieństwo
        /// </summary>
        private static readonly Regex _regexMimeHeader =
            new Regex(@"(?<Whitespace>[\s]*)=\?(?<Encoding>\S+?)\?(?<Type>[bBqQ])\?(?<Content>.+?)\?=",
                      RegexOptions.Compiled | RegexOptions.ExplicitCapture);

        /// <summary>
        /// With \G pinned to the match start by IsMatch(text, index), this matches only when an
        /// encoded word ends right before the whitespace and another begins after it, so whitespace
        /// between two encoded words is not kept.
        /// </summary>
        private static readonly Regex _stripWhitespaceRegex =
            new Regex(@"\G(?<==\?\S+?\?[qQbB]\?[^\?]+\?=)\s{1,}=\?\S+?\?[qQbB]\?", RegexOptions.Compiled | RegexOptions.ExplicitCapture);

        /// <summary>
        /// fabryka dekoderów
        /// </summary>
        private static readonly CoderFactory _decoderFactory = new CoderFactory();

        private static string Decode_MatchEv(Match match)
        {
            string whiteSpace = match.Groups["Whitespace"].Value;
            char type = match.Groups["Type"].Value[0];
            string content = match.Groups["Content"].Value;
            string encoding = match.Groups["Encoding"].Value;

            StringBuilder localBuilder = new StringBuilder();

            // jeżeli whitespace nie jest pasuje do sekwencji koduje whitespace a następnie go dołącza
            if (!_stripWhitespaceRegex.IsMatch(match.Result("$_"), match.Index))
                localBuilder.Append(whiteSpace);

            ICoder decoder = _decoderFactory.Create(type);
            localBuilder.Append(decoder.Decode(encoding, content));

            return localBuilder.ToString();
        }

        /// <summary>
        /// Decodes the specified text.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <exception cref="MailException">Message</exception>
        public static string Decode(string text)
        {
            if(string.IsNullOrEmpty(text))
                return text;

            try
            {
                return _regexMimeHeader.Replace(text, new MatchEvaluator(Decode_MatchEv));
            }
            catch (System.Exception ex)
            {

                throw new MailException(ex.Message, ex);
            }
        }


        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/cc472912.aspx
        /// </summary>
        internal static HeaderEncoding Encoding(byte[] bytes)
        {
            int unsafeBytes = 0;
            bool bit7Safe = true;
            for (int i = 0; i < bytes.Length; i++)
            {
                byte  b = bytes[i];
                if (!MailConstants.Is7Bit(b))
                    bit7Safe = false;
                if (!MimeUtils.IsSafeHeaderByte(b))
                    unsafeBytes++;
            }
            if (bit7Safe)
                return HeaderEncoding.Bit7;

            // Each unsafe byte costs two more characters in Q form. For example, 10 bytes with 1
            // unsafe give 12 < 13, so quoted-printable; 2 unsafe give 14, so Base64.
            if ((bytes.Length + unsafeBytes*2f) < bytes.Length*1.30f)
                return HeaderEncoding.QuotedPrintable;

            return HeaderEncoding.Base64;
        }


    }
}
