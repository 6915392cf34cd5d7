using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Reads the IMAP server's lines from the connection's bytes. A line that ends with a literal's
    /// size ("{12}") goes on with that many bytes and the rest of the line, and ReadLine returns
    /// all of it as one line; the literal's size is written again in characters (the bytes decoded
    /// with the given encoding), so that parsers can cut the literal out of the text.
    /// </summary>
    internal class LiteralTextReader : TextReader
    {
        private static readonly Regex _literalSize = new Regex(@"\{(\d+)\+?\}$");
        private readonly Stream _stream;
        private readonly Encoding _encoding;
        private readonly byte[] _buffer = new byte[8192];
        private int _position;
        private int _length;

        public LiteralTextReader(Stream stream, Encoding encoding)
        {
            _stream = stream;
            _encoding = encoding;
        }

        /// <summary>
        /// Returns null when the connection ends before a line does.
        /// </summary>
        public override string ReadLine()
        {
            var result = new StringBuilder();
            while (true)
            {
                byte[] line = ReadRawLine();
                if (line == null)
                    return null;

                string text = _encoding.GetString(line);
                Match size = _literalSize.Match(text);
                if (!size.Success)
                    return result.Append(text).ToString();

                byte[] literal = ReadBytes(int.Parse(size.Groups[1].Value));
                if (literal == null)
                    return null;

                string value = _encoding.GetString(literal);
                result.Append(text, 0, size.Index).Append('{').Append(value.Length).Append("}\r\n").Append(value);
            }
        }

        private byte[] ReadRawLine()
        {
            var line = new MemoryStream();
            while (true)
            {
                int b = ReadByte();
                if (b < 0)
                    return null;
                if (b == '\n')
                    break;
                line.WriteByte((byte)b);
            }
            byte[] bytes = line.ToArray();
            int length = bytes.Length > 0 && bytes[bytes.Length - 1] == '\r' ? bytes.Length - 1 : bytes.Length;
            byte[] result = new byte[length];
            System.Array.Copy(bytes, result, length);
            return result;
        }

        private byte[] ReadBytes(int count)
        {
            byte[] result = new byte[count];
            for (int i = 0; i < count; i++)
            {
                int b = ReadByte();
                if (b < 0)
                    return null;
                result[i] = (byte)b;
            }
            return result;
        }

        private int ReadByte()
        {
            if (_position == _length)
            {
                _length = _stream.Read(_buffer, 0, _buffer.Length);
                _position = 0;
                if (_length <= 0)
                {
                    _length = 0;
                    return -1;
                }
            }
            return _buffer[_position++];
        }
    }
}
