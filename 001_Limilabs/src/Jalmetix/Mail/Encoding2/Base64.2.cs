/*
 * Converts between bytes and Base64 text and tolerates damaged input when decoding. EncodeBytes
 * wraps its output with line breaks. DecodeBytes first trims the text, then keeps only the lines
 * made entirely of characters from the base64chars set, then adds or restores '=' padding at the
 * end before passing the result to Convert.FromBase64String. The shared static set is built once
 * and is only read after that.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Jalmetix.Mail.Encoding2
{
    internal class Base64 : StringEncoding
    {
        /// <summary>
        /// Used only as a lookup set of accepted characters; every stored value is 0, and the shown
        /// code only ever calls ContainsKey on it.
        /// </summary>
        private static readonly Dictionary<char, int> base64chars = CreateBase64CharBase();

        private static Dictionary<char, int> CreateBase64CharBase()
        {
            const string chars = "\r\n0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz-/=+";

            var dic = new Dictionary<char, int>(chars.Length);

            foreach (var c in chars)
            {
                dic.Add(c, 0);
            }

            return dic;
        }

        public override string EncodeBytes(byte[] stream)
        {
            return Convert.ToBase64String(stream, Base64FormattingOptions.InsertLineBreaks);
        }

        public override byte[] DecodeBytes(string text)
        {
            text = text.Trim();
            // A line holding any character outside the set is dropped whole; the kept lines are
            // joined again with line breaks, which Convert.FromBase64String ignores as whitespace.
            text = RemoveStartingEndingJunk(text);
            text = RemoveEndingJunk(text);

            return Convert.FromBase64String(text);
        }

        private static string RemoveStartingEndingJunk(string text)
        {
            StringReader tranferReader = new StringReader(text);
            StringBuilder cleanedText = new StringBuilder();
            string stringBetweenLine;
            while ((stringBetweenLine = tranferReader.ReadLine()) != null)
            {
                if (ContainsOnlyTransferBase64(stringBetweenLine))
                {
                    cleanedText.AppendLine(stringBetweenLine);
                }
            }
            return cleanedText.ToString();
        }
        /// <summary>
        /// An empty line passes this check, because no character in it can fail.
        /// </summary>
        private static bool ContainsOnlyTransferBase64(string text)
        {
            foreach (var letter in text)
            {
                if (!base64chars.ContainsKey(letter))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Pads the data to a multiple of four characters. Example: "QUI" has 3 data characters and
        /// no '=', so 4 - 3 % 4 = 1 and one '=' is added. "QQ===" has more than two trailing '=',
        /// so they are stripped and the 2 data characters get "==" back.
        /// </summary>
        public static string RemoveEndingJunk(string text)
        {
            int realSize = GetRealCharLength(text);
            int signedEqualities = GetSignedEqualitiesTo(text);

            if (signedEqualities > 2 || realSize == 0)
            {
                text = text.TrimEnd('=', '\r', '\n');
                signedEqualities = 0;
            }

            int textLength = realSize + signedEqualities;
            // When the length is already a multiple of four this gives 4, which means no padding
            // is added.
            int remainingBytes = 4 - (textLength) % 4;

            if (remainingBytes != 4)
                text = text + GetEquals(remainingBytes);

            return text;
        }

        /// <summary>
        /// Counts '=' only at the very end, looking past CR and LF, and stops at the first other
        /// character, so an '=' inside the text is not counted.
        /// </summary>
        public static int GetSignedEqualitiesTo(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            int equalities = 0;
            for (int i = text.Length - 1; i >= 0; i--)
            {
                char letter = text[i];
                if (letter == '=')
                {
                    equalities++;
                }
                else if (letter != '\r' && letter != '\n')
                {
                    break;
                }
            }
            return equalities;
        }

        /// <summary>
        /// Counts every character except CR, LF and '=', wherever it appears in the text.
        /// </summary>
        public static int GetRealCharLength(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            int realLength = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char letter = text[i];
                if (letter != '\r' && letter != '\n' && letter != '=')
                    realLength++;
            }
            return realLength;
        }

        public static string GetEquals(int howMuch)
        {
            string equals = "";
            for (int i = 0; i < howMuch; i++)
                equals += "=";

            return equals;
        }

        /// <summary>
        /// Unlike DecodeBytes(string), this overload does not clean or pad the text first, so
        /// malformed input goes straight to Convert.FromBase64String, which throws a
        /// FormatException.
        /// </summary>
        public override string DecodeBytes(string text, string charset)
        {
            if (text == null)
            {
                return null;
            }
            byte[] bytes = System.Convert.FromBase64String(text);
            Encoding encoding = GetEncoding(charset);
            return encoding.GetString(bytes);
        }

        /// <summary>
        /// Works in the opposite direction from the charset overload: the text is turned into bytes
        /// with the given encoding, and the Base64 of those bytes is returned without the line
        /// breaks that EncodeBytes adds.
        /// </summary>
        public string DecodeBytes(string text, Encoding encoding)
        {
            if (text == null)
            {
                return null;
            }
            byte[] bytes = encoding.GetBytes(text);
            return System.Convert.ToBase64String(bytes);
        }
    }
}
