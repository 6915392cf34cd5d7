using System.IO;

namespace Pdf437.Util
{
    /// <summary>
    /// A stream to handle badly formed stream end markers: the text is read line by line,
    /// whitespace inside a line is collapsed and every line is ended with \r\n
    /// </summary>
    internal class SaveOutputStream : PdfStream
    {
        private readonly PdfLineReader reader;
        /// <summary>
        /// Counts bytes, not lines: each whitespace-only line adds 2, one CR and one LF.
        /// </summary>
        private int pendingEndlines;
        private PdfText line;
        /// <summary>
        /// Runs past the line: len means CR is next, and len + 1 means LF is next, after which the
        /// line is cleared.
        /// </summary>
        private int position;

        public SaveOutputStream(PdfText text)
        {
            Guard.NotNull(text, StringTable.Get("OKAi5M76rogyxYGM6ucAKg=="));
            reader = new PdfLineReader(text);
        }

        /// <summary>
        /// Reads a sequence of bytes from the stream
        /// </summary>
        /// <param name="buffer">the buffer</param>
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
        /// Reads a byte from the stream
        /// </summary>
        /// <returns>the byte or -1 at the end of the stream</returns>
        private int InternalRead()
        {
            int b;
            do
            {
                if (line == null)
                {
                    while (true)
                    {
                        line = reader.ReadLine();
                        position = 0;
                        // Endlines still pending from trailing whitespace lines are dropped here,
                        // so the stream ends with the last content line's CrLf.
                        if (line == null)
                            return -1;
                        if (!IsWhiteSpaceLine(line))
                            break;
                        pendingEndlines += 2; // white space lines become an endline
                    }
                }
                if (pendingEndlines > 0)
                {
                    // An even count sends CR and an odd count sends LF. For example 2 gives
                    // CrLf[0] and 1 gives CrLf[1], so each pair is emitted in order before the
                    // next content line.
                    return Utils.CrLf[pendingEndlines-- % 2];
                }
                b = ReadFromLine();
            } while (b < 0);
            return b;
        }

        private static bool IsWhiteSpaceLine(PdfText value)
        {
            for (var i = 0; i < value.Length; i++)
            {
                if (!((char)value[i]).IsPdfWhiteSpace())
                    return false;
            }
            return true;
        }

        private int ReadFromLine()
        {
            var len = line.Length;
            if (position == len)
            {
                position++;
                return Utils.CrLf[0];
            }
            if (position == len + 1)
            {
                position++;
                line = null;
                return Utils.CrLf[1];
            }
            // A whitespace run, including one at the start of the line, becomes a single space.
            // Trailing whitespace is dropped because the loop ends and falls through to CR.
            var isWS = false;
            while (position < len)
            {
                var b = line[position++];
                if (((char)b).IsPdfWhiteSpace())
                {
                    isWS = true;
                    continue;
                }
                if (isWS) // put last byte back into input
                {
                    position--;
                    return 32;
                }
                return b;
            }
            // Same as position == len: CR now, LF on the next call.
            position++;
            return Utils.CrLf[0];
        }

        /// <summary>
        /// Repair a given buffer
        /// </summary>
        /// <param name="value">Buffer</param>
        /// <returns>repaired Buffer</returns>
        public static PdfText Fix(PdfText value)
        {
            // Empty input stays empty; no CrLf is added here.
            if (PdfText.IsNullOrEmpty(value)) return new PdfText();

            var input = new PdfLineReader(value);
            PdfText text;
            var result = new MemoryStream(value.Length);
            var lastWS = 0;

            while ((text = input.ReadLine()) != null)
            {
                text = (PdfText)Minimize(text);
                // Blank lines are only counted. They are written as extra CrLf pairs before the
                // next content line, so blank lines at the end vanish.
                if (text.Length == 0)
                {
                    // White Space
                    lastWS++;
                    continue;
                }
                for (var i = 0; i < lastWS; i++)
                {
                    result.Write(Utils.CrLf, 0, 2);
                }
                lastWS = 0;
                var bytes = text.GetBytes();
                result.Write(bytes, 0, bytes.Length);
                result.Write(Utils.CrLf, 0, 2); // add at least one endline (patch wont work without)
            }
            return new PdfText(result.ToArray());
        }

        /// <summary>
        /// Minimize a PdfText
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static byte[] Minimize(PdfText value)
        {
            // Same rule as ReadFromLine: "  a \t b  " becomes " a b". The leading run is kept as
            // one space, and the trailing run is dropped.
            var isWS = false;
            var result = new MemoryStream(value.Length);
            for (var i = 0; i < value.Length; i++)
            {
                var b = value[i];
                if (((char)b).IsPdfWhiteSpace())
                {
                    isWS = true;
                    continue;
                }
                if (isWS)
                {
                    result.WriteByte(32);
                }
                isWS = false;
                result.WriteByte(b);
            }
            return result.ToArray();
        }
    }
}
