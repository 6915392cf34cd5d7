/*
 * Reads one complete IMAP response into memory. When a line ends in '}' and carries a literal
 * length, that many raw bytes follow, then another line, so reading repeats until a line announces
 * no literal. The sync and async paths build the same buffer layout and share GetLiteralLength.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client.IMAP
{
    internal class ImapResponseReader
    {
        private readonly ImapConnection connection;

        public ImapResponseReader(ImapConnection connection)
        {
            this.connection = connection;
        }

        public ResponseData Read()
        {
            MemoryStream memory = new MemoryStream();
            ReadInto(memory);
            // GetBuffer returns the stream's whole internal array, which can be longer than the
            // data, so the real length is passed explicitly.
            return new ResponseData(memory.GetBuffer(), 0, (int)memory.Length);
        }

        private void ReadInto(MemoryStream memory)
        {
            byte[] line = connection.ReadLine();
            memory.Write(line, 0, line.Length);

            long? literalLength = GetLiteralLength(line);
            // Null (no closing brace) and -1 (brace but no regex match) both fail this lifted
            // comparison and end the loop.
            if (literalLength >= 0)
            {
                // Inserts CRLF between the line and its literal bytes inside the buffer.
                memory.Write(Constants.CrLf, 0, 2);
                connection.ReadBytes((int)literalLength.Value, memory);
                // Each literal in the response adds one level of recursion.
                ReadInto(memory);
            }
        }

        public async Task<ResponseData> ReadAsync(CancellationToken cancel = default)
        {
            MemoryStream memory = new MemoryStream();
            await ReadIntoAsync(memory, cancel);
            return new ResponseData(memory.GetBuffer(), 0, (int)memory.Length);
        }

        private async Task ReadIntoAsync(MemoryStream memory, CancellationToken cancel = default)
        {
            byte[] line = await connection.ReadLineAsync(cancel);
            await memory.WriteAsync(line, 0, line.Length, cancel);

            long? literalLength = GetLiteralLength(line);
            if (literalLength >= 0)
            {
                await memory.WriteAsync(Constants.CrLf, 0, 2, cancel);
                await connection.ReadBytesAsync((int)literalLength.Value, memory, cancel);
                await ReadIntoAsync(memory, cancel);
            }
        }

        private static int? GetLiteralLength(byte[] line)
        {
            if (!EndsWithBrace(line))
                return null;

            string text = Web.Ascii.GetString(line);
            Match match = literalRegex.Match(text);
            return match.Success ? int.Parse(match.Groups["num"].Value) : -1;
        }

        private static bool EndsWithBrace(byte[] line)
        {
            // An empty line never counts as ending in a brace.
            return line.Length != 0 && line[line.Length - 1] == (byte)'}';
        }

        /// <summary>
        /// RightToLeft makes the match start from the end of the line, where the brace is.
        /// </summary>
        private static readonly Regex literalRegex = new Regex("Yo2PXXVPYiVUjnhYIYFB4A==", RegexOptions.RightToLeft);
    }
}
