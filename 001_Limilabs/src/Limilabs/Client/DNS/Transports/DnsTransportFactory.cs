/*
 * Creates a new DNS transport for each call. Create maps ProtocolType.Tcp and ProtocolType.Udp to
 * their transports and throws InvalidOperationException for any other protocol. The HTTPS
 * transport is available only through CreateHttps. Connect must be called on the returned
 * transport before Resolve.
 */
using System;
using System.Net.Sockets;
using Limilabs.Mail.Dns;

namespace Limilabs.Client.Dns.Transports
{
    internal static class DnsTransportFactory
    {
        public static DnsTransport Create(ProtocolType protocol)
        {
            switch (protocol)
            {
                case ProtocolType.Tcp:
                    return CreateTcp();
                case ProtocolType.Udp:
                    return CreateUdp();
                default:
                    throw new InvalidOperationException("Unsupported protocol: " + protocol);
            }
        }

        public static DnsTransport CreateUdp()
        {
            return new Udp();
        }

        public static DnsTransport CreateTcp()
        {
            return new Tcp();
        }

        public static DnsTransport CreateHttps()
        {
            return new Https();
        }
    }
}
