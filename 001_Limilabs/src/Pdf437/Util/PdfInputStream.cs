using System;

namespace Pdf437.Util
{
    /// <summary>
    /// A filtering input stream to read PDF streams which are not terminated correctly
    /// </summary>
    internal class PdfInputStream : PdfStream
    {
        private int _stoppos;
        private readonly PdfText text;
        private readonly int endpos;

        public PdfInputStream(PdfText text)
        {
            Guard.NotNull(text, StringTable.Get("OKAi5M76rogyxYGM6ucAKg=="));
            this.text = text;
            var endposLine = GetEndPosLine(this.text);
            // One trailing CrLf pair is kept. With none found this gives Length + 2, so
            // InternalRead supplies the pair. With three found on a 10-byte text it gives 10 - 4 =
            // 6, dropping two pairs.
            endpos = this.text.Length - (endposLine - 1) * 2;
        }

        /// <summary>
        /// Reads a sequence of bytes from the current stream and advances the position within the 
        /// stream by the number of bytes read.
        /// </summary>
        /// <param name="buffer">An array of bytes to read from the current stream</param>
        /// <returns>The number of bytes read from the stream</returns>
        public new int Read(byte[] buffer)
        {
            for (var i = 0; i < buffer.Length; i++)
            {
                var b = InternalRead();
                if (b == -1)
                    return i;
                buffer[i] = (byte)b;
            }
            return buffer.Length;
        }

        /// <summary>
        /// Read a single byte from the stream; past the end of the text the missing \r\n is sent
        /// </summary>
        /// <returns></returns>
        private int InternalRead()
        {
            if (_stoppos >= endpos)
            {
                return -1;
            }
            if (_stoppos >= text.Length)
            {
                // Only reached when no pair ended the text (endpos = Length + 2). Index 2 - 2 = 0
                // sends CR first, then 2 - 1 = 1 sends LF.
                return (_stoppos < endpos) ? Utils.CrLf[2 - (endpos - _stoppos++)] : -1;
            }
            return text[_stoppos++];
        }

        /// <summary>
        /// Calculate the last Endline
        /// </summary>
        /// <param name="value">the text</param>
        /// <returns>Endline</returns>
        internal static int GetEndPosLine(PdfText value)
        {
            var tstend = value.Length;
            var endline = 0;

            // Counts whole CrLf pairs from the end: "ab\r\n\r\n" gives 2, and a lone trailing LF
            // gives 0.
            while (value.SubText(0, tstend).EndsWith(Utils.CrLf))
            {
                endline++;
                if (tstend < 2) break; // no more endlines
                tstend -= 2;
            }
            return endline;
        }

        /// <summary>
        /// Makes a text end with exactly one endline.
        /// </summary>
        /// <param name="value">The text</param>
        /// <returns>a PdfText</returns>
        public static PdfText Fix(PdfText value)
        {
            // Null or empty input becomes a single CrLf pair.
            if (PdfText.IsNullOrEmpty(value)) return new PdfText(Utils.CrLf);
            var endline = GetEndPosLine(value);
            return endline == 0 ? new PdfText(ByteArrays.Concat(value.GetBytes(), Utils.CrLf)) :
                endline > 1 ? value.SubText(0, value.Length - (endline - 1) * 2)
                    : value;
        }
    }
}
