/*
 * An RT record: Parse reads a 16-bit preference, then the intermediate host's domain name, in the
 * order they appear in the data.
 */
using System.IO;
using Mail.IO;

namespace Limilabs.Mail.Dns;

internal class DnsRecordRT : DnsRecord
{
    private ushort preference;
    private string intermediateHost;

    public ushort Preference
    {
        get => preference;
        private set => preference = value;
    }

    public string IntermediateHost
    {
        get => intermediateHost;
        private set => intermediateHost = value;
    }

    internal DnsRecordRT(DnsRecordBase dnsRecordBase)
        : base(dnsRecordBase) { }

    public override void Parse(Stream stream)
    {
        Preference = new BigEndianReader(stream).ReadUInt16();
        IntermediateHost = new DnsNameParser().Parse(stream);
    }
}
