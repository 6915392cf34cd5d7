/*
 * Base64-encodes header text into chunks that each fit a line budget, and decodes base64 header
 * text back to bytes. Encode writes each text element's bytes into one buffer and emits the
 * pending chunk as a line whenever adding the next element would push its base64 length past the
 * limit. The first line is held to FirstLineLength and every later line to MaxLineLength, both
 * read from EncoderConfig.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Limilabs.Mail;
using Limilabs.Mail.Headers;

[___0__(246)]
class Base64HeaderEncoder: ___0__0_0_ 
{
    HeaderEncoderConfig _encoderConfig;

    public HeaderEncoderConfig EncoderConfig
    {
        get { return _encoderConfig; }
        set { _encoderConfig = value; }
    }

    public Base64HeaderEncoder()
    {
        EncoderConfig = new HeaderEncoderConfig();
    }


    public List<string> Encode(string text, System.Text.Encoding encoding)
    {
        List<string> lines = new List<string>();

        int firstLineLength = EncoderConfig.FirstLineLength;
        int otherLineLength = EncoderConfig.MaxLineLength;

        int lineLength = firstLineLength;
        int chunkStart = 0;
        int chunkLength = 0;

        // Sized for the worst case of the whole text, so each element can be written at its
        // running offset without growing the buffer.
        byte[] bytes = new byte[encoding.GetMaxByteCount(text.Length)];

        // Walking text elements keeps surrogate pairs and combining sequences together, so one
        // character is never split across two lines.
        TextElementEnumerator textElementEnumerator = StringInfo.GetTextElementEnumerator(text);

        while (textElementEnumerator.MoveNext())
        {
            string textElement = textElementEnumerator.GetTextElement();

            int encoded = encoding.GetBytes(textElement, 0, textElement.Length, bytes, chunkStart + chunkLength);
            // Base64 length of the chunk plus this element, rounded up to a multiple of 4: for 5
            // bytes, 20 / 3 = 6, 6 + 3 = 9, and 9 & ~3 = 8.
            int base64Length = (((4 * (chunkLength + encoded) / 3) + 3) & ~3);

            if (base64Length > lineLength)
            {
                string lineText = Convert.ToBase64String(bytes, chunkStart, chunkLength);
                lines.Add(__0___00_0.__(lineText));

                lineLength = otherLineLength;
                chunkStart = chunkStart + chunkLength;
                chunkLength = 0;
            }

            chunkLength += encoded;
        }

        // Flushes the last chunk; empty text emits nothing and an empty list is returned.
        if (chunkLength > 0)
        {
            string lineText = Convert.ToBase64String(bytes, chunkStart, chunkLength);
            lines.Add(__0___00_0.__(lineText));
        }

        return lines;
    }

    public byte[] Decode(string text)
    {
        __0__00_00._0(text, ____00._0("text"));
        return ___00___00._0(___000000_.___.GetBytes(text));
    }
}
