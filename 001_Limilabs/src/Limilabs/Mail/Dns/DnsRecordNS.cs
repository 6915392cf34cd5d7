/*
 * Reads an NS record's name only to move the stream past it; the name itself is not kept.
 */
using System.IO;

namespace Limilabs.Mail.Dns;

internal class DnsRecordNS : DnsRecord
{
    internal DnsRecordNS(DnsRecordBase dnsRecordBase)
        : base(dnsRecordBase) { }

    public override void Parse(Stream stream)
    {
        new DnsNameParser().Parse(stream);
    }
}
