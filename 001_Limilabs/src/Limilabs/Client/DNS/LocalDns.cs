/*
 * Finds one DNS server address for the local machine. On Unix-like platforms it reads the first
 * nameserver entry in /etc/resolv.conf. Otherwise it walks the network interfaces that are up,
 * have a positive speed and are neither loopback nor tunnel, and returns the first IPv4 DNS
 * address it finds. Each lookup path throws a plain Exception with a fixed message when nothing
 * qualifies, and both log what they inspect.
 */
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Limilabs.Mail;

namespace Limilabs.Client.DNS
{
    internal class LocalDns
    {
        private const string Exception = "Couldn't detect local DNS Server.";

        private static bool IsRunningOnMono()
        {
            var platform = Environment.OSVersion.Platform;
            return
                platform == PlatformID.Unix ||
                platform == PlatformID.MacOSX ||
                (int)platform == 128;
        }

        private static string GetDNSServerMono()
        {
            foreach (string line in File.ReadAllLines("/etc/resolv.conf"))
            {
                string trimmed = line.TrimStart();
                Log.Write("/etc/resolv.conf " + line);
                if (line.StartsWith("nameserver ") && line.Length > 11)
                {
                    trimmed = trimmed.Substring(10).Trim();
                    if (!string.IsNullOrEmpty(trimmed))
                        return trimmed;
                }
            }

            throw new Exception(Exception);
        }

        private static string GetDNSServerWindows()
        {
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up &&
                    nic.Speed > 0 &&
                    nic.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                    nic.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                {
                    foreach (IPAddress ipAddress in nic.GetIPProperties().DnsAddresses)
                    {
                        Log.Write("DNS server:" + (ipAddress == null ? null : ipAddress.ToString()));
                        // IPv6 DNS addresses are skipped, so an interface with only IPv6 servers
                        // yields nothing.
                        if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
                            return ipAddress.ToString();
                    }
                }
            }

            throw new Exception(Exception);
        }

        public string GetDNSServer()
        {
            if (IsRunningOnMono())
            {
                Log.Write("Mono detection");
                return GetDNSServerMono();
            }

            Log.Write("Windows detection");
            return GetDNSServerWindows();
        }
    }
}
