/*
 * Encodes header text in the Q form of quoted-printable and decodes it back to bytes. Encode
 * splits the text by text element as the base64 encoder does, but measures each candidate chunk
 * with Length, which counts the characters the private Encode overload will write for it. Decode
 * undoes hex escapes, underscores and soft line breaks in a single pass over the characters.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using Limilabs.Mail;
using Limilabs.Mail.Headers;

[___0__(738)]
class QuotedPrintableHeaderEncoder: ___0__0_0_
{
    HeaderEncoderConfig encoderConfig;

    public HeaderEncoderConfig EncoderConfig
    {
        get { return encoderConfig; }
        set { encoderConfig = value; }
    }

    public QuotedPrintableHeaderEncoder()
    {
        EncoderConfig = new HeaderEncoderConfig();
    }

    public byte[] Decode(string text)
    {
        __0__00_00._0(text, ____00._0("text"));

        // Each step writes at most as many bytes as characters it consumes, so text.Length is
        // enough; the array is trimmed to resultIndex at the end.
        byte[] result = new byte[text.Length];
        int resultIndex = 0;

        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '=')
            {
                // A '=' with fewer than two characters after it is copied literally with what
                // follows, and decoding stops there.
                if (i + 2 >= text.Length)
                {
                    result[resultIndex++] = 0x3D;
                    if (i + 1 < text.Length) result[resultIndex++] = (byte)text[i + 1];
                    if (i + 2 >= text.Length) break;
                    result[resultIndex] = (byte)text[i + 2];
                    break;
                }

                // Soft line break: the decrement cancels the increment at the loop end, so nothing
                // is written, and i + 2 skips the CR LF.
                if (text[i + 1] == '\r' && text[i + 2] == '\n')
                {
                    resultIndex--;
                }
                else
                {
                    try
                    {
                        // For example "a=3D_b" decodes to 'a', '=', ' ', 'b'.
                        result[resultIndex] = Byte.Parse(text.Substring(i + 1, 2), NumberStyles.HexNumber);
                    }
                    catch
                    {
                        // Not two hex digits: the '=' and both characters are kept as they are,
                        // the last write being counted by the increment after this block.
                        result[resultIndex++] = 0x3D;
                        result[resultIndex++] = (byte)text[i + 1];
                        result[resultIndex] = (byte)text[i + 2];
                    }
                }

                i = i + 2;
            }
            else if (text[i] == '_')
            {
                result[resultIndex] = 0x20;
            }
            else
            {
                // The cast keeps only the low 8 bits of the character.
                result[resultIndex] = (byte)text[i];
            }
            resultIndex++;
        }

        Array.Resize(ref result, resultIndex);
        return result;
    }

    public List<string> Encode(string text, System.Text.Encoding encoding)
    {
        List<string> lines = new List<string>();

        int firstLineLength = EncoderConfig.FirstLineLength;
        int otherLinesLength = EncoderConfig.MaxLineLength;

        int lineLength = firstLineLength;
        int chunkStart = 0;
        int chunkLength = 0;

        byte[] data = new byte[encoding.GetMaxByteCount(text.Length)];
        TextElementEnumerator textElementEnumerator = StringInfo.GetTextElementEnumerator(text);

        while (textElementEnumerator.MoveNext())
        {
            string textElement = textElementEnumerator.GetTextElement();
            int encoded = encoding.GetBytes(textElement, 0, textElement.Length, data, chunkStart + chunkLength);

            // Length counts an escaped byte as three characters, so UTF-8 'é' (C3 A9) adds 6.
            if (QuotedPrintableHeaderEncoder.Length(data, chunkStart, chunkLength + encoded) > lineLength)
            {
                string eword = Encode(data, chunkStart, chunkLength);
                lines.Add(eword);

                lineLength = otherLinesLength;
                chunkStart = chunkStart + chunkLength;
                chunkLength = 0;
            }

            chunkLength += encoded;
        }

        if (chunkLength > 0)
        {
            string eword = Encode(data, chunkStart, chunkLength);
            lines.Add(eword);
        }

        return lines;
    }

    /// <summary>
    /// Writes bytes index to index + length as Q text: allowed bytes literally, a space as '_', and
    /// any other byte as '=' followed by two uppercase hex digits.
    /// </summary>
    string Encode(byte[] buffer, int index, int length)
    {
        StringBuilder stringBuilder = new StringBuilder();

        for (int i = index; i < index + length; i++)
        {
            byte b = buffer[i];
            if (IsPrintableChar(b))
            {
                if (b == 0x20)
                    stringBuilder.Append('_');
                else
                    stringBuilder.Append((char)b);
            }
            else
            {
                stringBuilder.Append('=');
                stringBuilder.Append(ToHex(b));
            }
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Must agree with the Encode overload above: one character per byte IsPrintableChar accepts,
    /// three per escaped byte.
    /// </summary>
    static int Length(byte[] buffer, int index, int length)
    {
        int litteral = 0;

        for (int i = index; i < index + length; i++)
        {
            if (IsPrintableChar(buffer[i]))
            {
                litteral++;
            }
            else
            {
                litteral += 3;
            }
        }

        return litteral;
    }

    /// <summary>
    /// Only letters, digits, space and ! * + - / pass; '=', '_', '?' and every other byte return
    /// false and get escaped, so a literal '=' or '_' in the data cannot be misread by Decode.
    /// </summary>
    public static bool IsPrintableChar(byte ch)
    {
        if (ch >= 0x61 && ch <= 0x7a) return true;     // a-z
        if (ch >= 0x41 && ch <= 0x5a) return true;     // A-Z
        if (ch >= 0x30 && ch <= 0x39) return true;     // 0-9
        if (ch == 0x20) return true;                           // space
        if (ch == 0x21) return true;                           // !
        if (ch == 0x2a) return true;                           // *
        if (ch == 0x2b) return true;                           // +
        if (ch == 0x2d) return true;                           // -
        if (ch == 0x2f) return true;                           // /
        return false;
    }

    /// <summary>
    /// Convert.ToString gives a single hex digit below 16, so those values get a prefix to keep two
    /// digits; 0x0A yields "A" before it.
    /// </summary>
    static string ToHex(byte ch)
    {
        if (ch < 16)
            return ____00._0("0") + Convert.ToString(ch, 16).ToUpperInvariant();
        else
            return Convert.ToString(ch, 16).ToUpperInvariant();
    }
}
