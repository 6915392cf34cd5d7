/*
 * Sends DNS queries over TCP. Connect opens a TcpClient with the base send and receive timeouts,
 * using port 53 when none is given, and keeps its stream. Resolve writes a length-prefixed query,
 * then reads a length header and that many bytes of reply before parsing. Close releases the
 * stream, then the client.
 */
using System.Net;
using System.Net.Sockets;
using Limilabs.Mail.Dns;
using Limilabs.Client.Dns.Transports.PacketTransports;

namespace Limilabs.Client.Dns.Transports
{
    internal class Tcp : DnsTransport
    {
        private TcpClient? _tcpClient;
        private NetworkStream? _networkStream;

        public override DnsResponse Resolve(DnsHeader request)
        {
            var message = request.GetBytes();

            var packetTransport = new PrefixingTransport(_networkStream!);
            // TCP DNS messages carry a two-byte length prefix. The cast keeps only the low 16
            // bits, so a query must stay within 32767 bytes.
            packetTransport.WriteInt16((short)message.Length);
            packetTransport.Write(message);

            var packetResult = new PacketTransport(_networkStream);
            var length = packetResult.ReadPacketHeader();
            var data = packetResult.ReadPacketData(length);
            return GetResponse(data);
        }

        public override void Connect(string host, int? port = null)
        {
            _tcpClient = new TcpClient();
            _tcpClient.SendTimeout = (int)SendTimeout.TotalMilliseconds;
            _tcpClient.ReceiveTimeout = (int)ReceiveTimeout.TotalMilliseconds;
            _tcpClient.Connect(host, port != null ? (int)port : 53);
            _networkStream = _tcpClient.GetStream();
        }

        public override void Close()
        {
            _networkStream?.Close();
            _tcpClient?.Close();
        }
    }
}
