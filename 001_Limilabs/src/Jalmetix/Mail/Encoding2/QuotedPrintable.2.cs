/*
 * Decodes and encodes quoted-printable text. DecodeBytes turns =XX hex escapes into bytes and
 * drops soft line breaks; when UseUnderscoreNotation is on, it also turns '_' into a space. The
 * string overload then reads those bytes in the given charset. EncodeBytes escapes every byte
 * outside the plain printable range and calls DecodeSpace before each output group, so that soft
 * breaks keep lines within 75 characters.
 */
using System;
using System.Text;

namespace Jalmetix.Mail.Encoding2
{
    internal class QuotedPrintable : StringEncoding
    {

        public bool UseUnderscoreNotation
        {
            get { return Underscore; }
            set { Underscore = value; }
        }

        public override byte[] DecodeBytes(string text)
        {
            if (text == null || text.Length == 0)
            {
                return new byte[] { };
            }

            // The output can never be longer than the input, because each input character yields
            // at most one byte, so this buffer is cut down to index bytes at the end.
            var result = new byte[text.Length];
            var index = 0;
            int i;

            for (i = 0; i < text.Length; i++)
            {
                if (text[i] == '=')
                {
                    // An '=' followed by fewer than two characters ends decoding; for "A=4" the
                    // result is just "A".
                    if (i + 2 >= text.Length)
                    {
                        break;
                    }
                    // This is a soft line break "=\r\n". The decrement cancels the index++ below,
                    // so nothing is written, and i += 2 skips past the break.
                    if (text[i + 1] == '\r' && text[i + 2] == '\n')
                    {
                        index--;
                    }
                    else
                    {
                        try
                        {
                            // For example, "=3D" becomes the byte 0x3D.
                            result[index] = Convert.ToByte((text.Substring(i + 1, 2)), 16);
                        }
                        catch
                        {
                            // When the two characters are not hex digits, all three characters are
                            // kept as they are; index moves on twice here and once more below.
                            result[index++] = (byte)'=';
                            result[index++] = (byte)(text[i + 1]);
                            result[index] = (byte)(text[i + 2]);
                        }
                    }
                    i += 2;
                }
                else if (Underscore && text[i] == '_')
                {
                    result[index] = (byte)' ';
                }
                else
                {
                    result[index] = (byte)(text[i]);
                }

                index++;
            }
            var ret = new byte[index];
            Array.Copy(result, ret, index);
            return ret;
        }

        public override String DecodeBytes(string text, String charset)
        {

            if (text == null)
            {
                return null;
            }

            var bytes = DecodeBytes(text);
            Encoding encoding = GetEncoding(charset);

            return encoding.GetString(bytes);
        }

        /// <summary>
        /// Tracks the length of the current output line in pos. If adding add more characters would
        /// take it past 75, a soft break is written first and counting starts again. Example: pos
        /// 74 and add 3 give 77, so "=\r\n" is appended and pos becomes 3.
        /// </summary>
        private void DecodeSpace(StringBuilder sb, ref int pos, int add)
        {
            if (pos + add > 75)
            {
                sb.Append("=\r\n");
                pos = 0;
            }
            pos = pos + add;
        }

        public override string EncodeBytes(byte[] stream)
        {
            if (stream == null)
            {
                return null;
            }

            var sb = new StringBuilder(stream.Length);
            int pos = 0;

            for (int i = 0; i < stream.Length; i++)
            {
                // Bytes 32 to 127 other than '=' (61), plus tab, are copied unchanged.
                if ((stream[i] >= 32 && stream[i] <= 127 && stream[i] != 61) || stream[i] == '\t')
                {
                    DecodeSpace(sb, ref pos, 1);
                    sb.Append((char)stream[i]);
                }
                else if (i < (stream.Length - 1) && stream[i] == '\r' && stream[i + 1] == '\n')
                {
                    // A CR LF pair is copied as a real line break and resets the line length; a
                    // lone CR or LF falls through to the escape branch.
                    sb.Append((char)stream[i++]);
                    sb.Append((char)stream[i]);

                    pos = 0;
                }
                else
                {
                    DecodeSpace(sb, ref pos, 3);
                    sb.Append('=');
                    // Pads the value to two hex digits, so byte 10 becomes "=0A" and 255 becomes
                    // "=FF".
                    if (stream[i] < 16)
                    {
                        sb.Append('0');
                    }
                    sb.Append(Convert.ToString(stream[i], 16).ToUpper());
                }
            }

            return sb.ToString();
        }
    }
}
