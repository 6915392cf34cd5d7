using Limilabs.Client.DNS;

namespace Limilabs.Mail
{
    /// <summary>
    /// Settings of the library for the whole process.
    /// </summary>
    public static class GlobalConfiguration
    {
        private static string _dnsServerAddress;

        /// <summary>
        /// The DNS server the library asks (port 53), e.g. for DKIM keys. When nothing is set, the
        /// system's resolver is asked (/etc/resolv.conf under Mono, else the network interfaces).
        /// </summary>
        public static string DnsServerAddress
        {
            get { return _dnsServerAddress ?? new LocalDns().GetDNSServer(); }
            set { _dnsServerAddress = value; }
        }
    }
}
