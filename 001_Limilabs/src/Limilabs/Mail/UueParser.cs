/*
 * Reads the text line by line; a line matching Begin opens a block whose lines are decoded into
 * one buffer until an "end" line. Closed blocks become items, and all other lines are kept for the
 * rebuilt text.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Limilabs.Mail
{
    /// <summary>
    /// Finds uuencoded files in a text: a "begin MODE NAME" line, encoded lines (the first
    /// character gives the line's byte count, each next four characters three bytes), and an
    /// "end" line. A block without its "end" line stays text.
    /// </summary>
    internal class UueParser
    {
        /// <summary>
        /// The name runs from after the mode and a single space to the end of the line.
        /// </summary>
        private static readonly Regex Begin = new Regex(@"^begin [0-7]{3,4} (?<name>.+)$");

        public bool RemoveInlined { get; set; }

        public UueParseResult Parse(string text)
        {
            UueParseResult result = new UueParseResult();
            List<string> kept = new List<string>();
            StringReader reader = new StringReader(text);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                Match begin = Begin.Match(line);
                if (!begin.Success)
                {
                    kept.Add(line);
                    continue;
                }

                List<string> block = new List<string> { line };
                MemoryStream data = new MemoryStream();
                bool ended = false;
                while ((line = reader.ReadLine()) != null)
                {
                    block.Add(line);
                    // Trailing whitespace is ignored here, and the "end" line itself is never
                    // decoded.
                    if (line.TrimEnd() == "end")
                    {
                        ended = true;
                        break;
                    }
                    byte[] bytes = Decode(line);
                    data.Write(bytes, 0, bytes.Length);
                }

                // Without an "end", the begin line and every line after it go back to the text and
                // are not searched again for another begin.
                if (ended)
                    result.Items.Add(new UueData { FileName = begin.Groups["name"].Value.TrimEnd(), Data = data.ToArray() });
                else
                    kept.AddRange(block);
            }

            // Text stays null otherwise; the kept lines are rejoined with CRLF whatever breaks the
            // input used, and the final break is lost.
            if (RemoveInlined)
                result.Text = string.Join("\r\n", kept.ToArray());
            return result;
        }

        private static byte[] Decode(string line)
        {
            if (line.Length == 0)
                return new byte[0];

            // Six bits per character, offset by 32: "#" gives 3 bytes and "`" gives 0.
            int length = (line[0] - 32) & 63;
            byte[] bytes = new byte[length];
            for (int i = 0, index = 1; i < length; i += 3, index += 4)
            {
                int c0 = CharAt(line, index), c1 = CharAt(line, index + 1);
                int c2 = CharAt(line, index + 2), c3 = CharAt(line, index + 3);
                // For "#0V%T" the values 16, 54, 5 and 52 give the bytes 67, 97 and 116 ("Cat");
                // the byte cast keeps the low eight bits, and CharAt reads 0 past the line's end.
                bytes[i] = (byte)((c0 << 2) | (c1 >> 4));
                if (i + 1 < length)
                    bytes[i + 1] = (byte)((c1 << 4) | (c2 >> 2));
                if (i + 2 < length)
                    bytes[i + 2] = (byte)((c2 << 6) | c3);
            }
            return bytes;
        }

        private static int CharAt(string line, int index)
        {
            return index < line.Length ? (line[index] - 32) & 63 : 0;
        }
    }
}
