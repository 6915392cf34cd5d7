/*
 * Sends DNS queries over UDP. Connect creates a UdpClient with the base send and receive timeouts
 * and fixes its default remote host, using port 53 when none is given. Resolve sends one datagram,
 * takes the next one received as the reply and parses it.
 */
using System.Net;
using System.Net.Sockets;
using Limilabs.Mail.Dns;

namespace Limilabs.Client.Dns.Transports
{
    internal class Udp : DnsTransport
    {
        private UdpClient? _udpClient;

        public override DnsResponse Resolve(DnsHeader request)
        {
            var message = request.GetBytes();
            _udpClient!.Send(message, message.Length);

            // Receive requires a ref endpoint and overwrites it with the sender's address, so this
            // initial value is never used.
            var dummy = new IPEndPoint(IPAddress.Any, 0);
            var responseMessage = _udpClient.Receive(ref dummy);

            return GetResponse(responseMessage);
        }

        public override void Connect(string host, int? port = null)
        {
            _udpClient = new UdpClient();
            _udpClient.Client.SendTimeout = (int)SendTimeout.TotalMilliseconds;
            _udpClient.Client.ReceiveTimeout = (int)ReceiveTimeout.TotalMilliseconds;

            _udpClient.Connect(host, port != null ? (int)port : 53);
        }

        public override void Close()
        {
            _udpClient?.Close();
        }
    }
}
