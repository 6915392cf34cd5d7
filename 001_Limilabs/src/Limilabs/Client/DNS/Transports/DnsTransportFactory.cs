using System;
using System.Net.Sockets;
using Limilabs.Client.Common.Dns.Base;

namespace Limilabs.Client.Dns.Transports
{
    internal static class DnsTransportFactory
    {
        public static BaseDnsTransport Create(ProtocolType protocol)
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

        public static BaseDnsTransport CreateUdp()
        {
            return new Udp();
        }

        public static BaseDnsTransport CreateTcp()
        {
            return new Tcp();
        }

        public static BaseDnsTransport CreateHttps()
        {
            return new Https();
        }
    }
}
