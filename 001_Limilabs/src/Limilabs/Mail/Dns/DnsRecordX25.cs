/*
 * An X25 record: Parse reads one length-prefixed string, up to 255 bytes, as the address.
 */
using System.IO;

namespace Limilabs.Mail.Dns;

internal class DnsRecordX25 : DnsRecord
{
    private string address;

    public string Address
    {
        get => address;
        private set => address = value;
    }

    internal DnsRecordX25(DnsRecordBase dnsRecordBase)
        : base(dnsRecordBase) { }

    public override void Parse(Stream stream)
    {
        Address = new DnsTextParser().Parse(stream);
    }
}
