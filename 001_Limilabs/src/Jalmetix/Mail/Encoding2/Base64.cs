/*
 * Decodes and encodes MIME base64 transfer data on top of TransferCoding. Decoding trims the
 * input, keeps only lines made entirely of allowed characters, then tops up '=' padding to a
 * multiple of four before handing off to Convert.FromBase64String. The allowed-character set is
 * built once in the static constructor and shared by every instance. Encoding goes straight to
 * Convert, with line breaks for body data and without them for strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Limilabs.Mail.Encoding2
{
    internal class Base64 : TransferCoding
    {
        static Base64() {
            _alphabet = CreateAlphabet();
        }

        /// <summary>
        /// Builds a lookup used only as a set: every value is 0 and only ContainsKey is read. It
        /// holds letters, digits, '/', '-', '+', '=' and CR/LF; Add would throw on a repeated
        /// character.
        /// </summary>
        static Dictionary<char, int> CreateAlphabet() {
            const string alphabetChars = "QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm1234567890/-+=\r\n";

            var alphabet = new Dictionary<char, int>(alphabetChars.Length);

            const string base64Set = alphabetChars;

            for (var i = 0; i < base64Set.Length; i++) {
                var c = base64Set[i];
                alphabet.Add(c, 0);
            }
            return alphabet;
        }

        #region public methods

        public override string EncodeBytes(byte[] bytes) {
            return Convert.ToBase64String(bytes, Base64FormattingOptions.InsertLineBreaks);
        }

        /// <summary>
        /// Filtering must come before padding repair, because characters on a rejected line would
        /// otherwise be counted as data by CountDataChars.
        /// </summary>
        public override byte[] DecodeFromString(string s) {
            s = s.Trim();
            s = FilterLines(s);
            s = FixPadding(s);
            return Convert.FromBase64String(s);
        }

        /// <summary>
        /// A line with any character outside the set is dropped whole, not cleaned; kept lines are
        /// rejoined with line breaks, which Convert.FromBase64String skips as whitespace.
        /// </summary>
        static string FilterLines(string text) {
            var sr = new StringReader(text);
            var result = new StringBuilder();
            string line;
            while ((line = sr.ReadLine()) != null) {
                if (IsValidLine(line)) {
                    result.AppendLine(line);
                }
            }
            return result.ToString();
        }

        static bool IsValidLine(string t) {
            foreach (var c in t) {
                if (!_alphabet.ContainsKey(c)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Pads so that data plus padding is a multiple of four. Example: 6 data chars and one
        /// trailing '=' give length 7, so one more '=' is appended; 8 data chars and no padding
        /// give 4 - 0 = 4, meaning nothing is added.
        /// </summary>
        public static string FixPadding(string text) {
            var offset = CountDataChars(text);
            var extraPaddingChars = CountPaddingChars(text);
            // More than two '=' or no data at all: trailing '=' and line breaks are stripped and
            // padding is counted afresh from zero.
            if ((extraPaddingChars > 2) || (offset == 0)) {
                text = text.TrimEnd(new[] {
                    '=', '\r', '\n'
                });
                extraPaddingChars = 0;
            }

            var length = offset + extraPaddingChars;
            var paddingCharsToAdd = 4 - (length % 4);

            if (paddingCharsToAdd != 4) {
                text += GetPadding(paddingCharsToAdd);
                return text;
            }
            return text;
        }

        /// <summary>
        /// Counts '=' at the end only, walking backwards and skipping CR/LF; the first other
        /// character stops the count. Null or empty gives 0.
        /// </summary>
        public static int CountPaddingChars(string data) {
            if (string.IsNullOrEmpty(data)) {
                return 0;
            }

            var result = 0;

            for (var i = data.Length - 1; i >= 0; i--) {
                var c = data[i];

                if (c != '\r' && c != '\n') {
                    if (c != '=') {
                        break;
                    }
                    result++;
                }
            }
            return result;
        }

        /// <summary>
        /// Counts every character except CR, LF and '=', wherever it appears in the text.
        /// </summary>
        public static int CountDataChars(string text) {
            if (string.IsNullOrEmpty(text)) {
                return 0;
            }

            var result = 0;
            for (var i = 0; i < text.Length; i++) {
                var c = text[i];
                if (c != '\r' && c != '\n' && c != '=') {
                    result++;
                }
            }
            return result;
        }

        public static string GetPadding(int n) {
            string padding = "";
            for (var i = 0; i < n; i++) {
                padding += "=";
            }
            return padding;
        }

        /// <summary>
        /// Unlike DecodeFromString, hands the data to Convert unchanged, so bad padding or stray
        /// lines make it throw; the charset name is resolved through GetEncoding.
        /// </summary>
        public override string Decode(string aData, string encoding) {
            if (aData == null) {
                return null;
            }
            var bytes = Convert.FromBase64String(aData);
            Encoding enc = GetEncoding(encoding);

            return enc.GetString(bytes);
        }

        /// <summary>
        /// No line breaks are inserted, so the result stays on one line, as HeaderCoding needs for
        /// B-encoded words; null input returns null.
        /// </summary>
        public string EncodeString(string aData, Encoding encoding) {
            if (aData == null) {
                return null;
            }
            var data = encoding.GetBytes(aData);
            return Convert.ToBase64String(data);
        }

        #endregion

        #region private methods

        static readonly Dictionary<char, int> _alphabet;

        #endregion
    }
}
