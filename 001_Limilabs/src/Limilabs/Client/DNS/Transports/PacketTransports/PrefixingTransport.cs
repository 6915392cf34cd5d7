using System.IO;

namespace Limilabs.Client.Dns.Transports.PacketTransports
{
    /// <summary>
    /// Writes a DNS message to a stream after its length in two bytes, network order (RFC 1035
    /// 4.2.2, DNS over TCP).
    /// </summary>
    internal class PrefixingTransport
    {
        private readonly Stream _stream;

        public PrefixingTransport(Stream stream)
        {
            _stream = stream;
        }

        public void WriteInt16(short value)
        {
            Write(new[] { (byte)(value >> 8), (byte)value });
        }

        public void Write(byte[] data)
        {
            _stream.Write(data, 0, data.Length);
        }
    }
}
