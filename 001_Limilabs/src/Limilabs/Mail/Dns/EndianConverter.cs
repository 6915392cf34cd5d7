using System.Net;

namespace Limilabs.Mail.Dns;

/// <summary>
/// Byte order of the values a DNS packet carries: a 16-bit value given as an int comes back in
/// network order in the upper half, which DnsHeader shifts down.
/// </summary>
internal static class EndianConverter
{
    public static int HostToNetworkOrder(int value)
    {
        return IPAddress.HostToNetworkOrder(value);
    }
}
