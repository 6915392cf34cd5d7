using System.IO;
using Mail.IO;

namespace Limilabs.Client.Dns.Transports.PacketTransports
{
    /// <summary>
    /// Reads DNS messages from a stream where each comes after its length in two bytes, network
    /// order (RFC 1035 4.2.2, DNS over TCP).
    /// </summary>
    internal class PacketTransport
    {
        private readonly BigEndianReader _reader;

        public PacketTransport(Stream stream)
        {
            _reader = new BigEndianReader(stream);
        }

        public int ReadPacketHeader()
        {
            return _reader.ReadUInt16();
        }

        public byte[] ReadPacketData(int length)
        {
            return _reader.ReadBytes(length);
        }
    }
}
