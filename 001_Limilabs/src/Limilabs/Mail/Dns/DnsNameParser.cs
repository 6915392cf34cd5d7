/*
 * Reads a possibly compressed domain name from a DNS message stream and joins its labels with
 * dots. The top two bits of each length byte choose between a plain label, a pointer to an earlier
 * name in the same message, or a stop. A pointer is followed recursively, and the stream is then
 * put back just after the pointer.
 */
using System;
using System.IO;
using System.Text;
using Mail.IO;

namespace Limilabs.Mail.Dns
{
    internal class DnsNameParser
    {
        private const uint Pointer = 192;
        private const uint Common = 0;
        private const uint ExtendedFuture = 64;
        private const uint ExtendedReserved = 128;

        internal string Parse(Stream stream)
        {
            StringBuilder sb = new StringBuilder();

            long start = stream.Position;
            BigEndianReader reader = new BigEndianReader(stream);
            byte lengthByte = reader.ReadByte();
            while (lengthByte > 0)
            {
                switch (HighestTwoBits(lengthByte))
                {
                    case Pointer:
                        {
                            // A pointer holds 14 bits: the low six bits of the first byte, then
                            // the next byte, so bytes C0 0C give offset 12. It must lie before the
                            // start of this name, so each jump goes backwards and the recursion
                            // ends.
                            int pointer = ReadPointer(reader, lengthByte);
                            if (pointer >= start)
                                throw new InvalidOperationException();
                            long currentPosition = stream.Position;
                            stream.Position = pointer;
                            sb.Append(Parse(stream));
                            // Restoring the position leaves the stream just after the two pointer
                            // bytes, where the caller reads next.
                            stream.Position = currentPosition;
                            return sb.ToString();
                        }

                    case Common:
                        {
                            int length = lengthByte;
                            sb.Append(reader.ReadString(length, Encodings.Default));
                            lengthByte = reader.ReadByte();
                            break;
                        }

                    case ExtendedFuture:
                    case ExtendedReserved:
                        return sb.ToString();

                    default:
                        throw new InvalidOperationException();
                }
                // A dot is added only when another label or pointer follows, so "mail" followed by
                // a pointer to "example.com" gives "mail.example.com".
                if (lengthByte != 0)
                {
                    sb.Append('.');
                }
            }
            return sb.ToString();
        }

        private static uint HighestTwoBits(uint value)
        {
            return 192u & value;
        }

        private static int ReadPointer(BigEndianReader reader, uint first)
        {
            int offset = PointerHighBits(first);
            return reader.ReadByte() + offset;
        }

        private static int PointerHighBits(uint value)
        {
            return (int)(~192u & value) << 8;
        }
    }
}
