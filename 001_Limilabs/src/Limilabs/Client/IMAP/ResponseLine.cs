using System;
using System.Collections.Generic;
using System.Text;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// One data line of a reply as bytes in the reply's encoding, to be split at a separator and
    /// compared with keywords.
    /// </summary>
    internal class ResponseLine
    {
        private readonly byte[] _data;
        private readonly Encoding _encoding;

        public ResponseLine(byte[] data, Encoding encoding)
        {
            _data = data;
            _encoding = encoding;
        }

        /// <summary>
        /// Splits at each separator; the last of at most <paramref name="count"/> pieces keeps the
        /// rest of the line.
        /// </summary>
        public List<ResponseLine> Split(byte[] separator, int count)
        {
            var pieces = new List<ResponseLine>();
            int start = 0;
            for (int i = 0; separator.Length > 0 && i + separator.Length <= _data.Length && pieces.Count < count - 1; i++)
            {
                if (At(i, separator))
                {
                    pieces.Add(Piece(start, i));
                    start = i + separator.Length;
                    i = start - 1;
                }
            }
            pieces.Add(Piece(start, _data.Length));
            return pieces;
        }

        public bool IsEqualTo(byte[] other)
        {
            return other.Length == _data.Length && At(0, other);
        }

        /// <summary>
        /// Whether the line is the keyword, without regard to case.
        /// </summary>
        public bool Matches(ResponseKeyword keyword)
        {
            return string.Equals(ToString(), keyword.Name, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return _encoding.GetString(_data);
        }

        private bool At(int index, byte[] bytes)
        {
            for (int j = 0; j < bytes.Length; j++)
            {
                if (_data[index + j] != bytes[j])
                    return false;
            }
            return true;
        }

        private ResponseLine Piece(int start, int end)
        {
            byte[] piece = new byte[end - start];
            Array.Copy(_data, start, piece, 0, piece.Length);
            return new ResponseLine(piece, _encoding);
        }
    }
}
