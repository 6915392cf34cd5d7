/*
 * An SRV record: Parse reads three 16-bit big-endian values (priority, weight and port), then the
 * target host name, matching the order of the record data.
 */
using System.IO;
using Mail.IO;

namespace Limilabs.Mail.Dns;

internal class DnsRecordSRV : DnsRecord
{
    private ushort priority;
    private ushort weight;
    private ushort port;
    private string host;

    public ushort Priority
    {
        get => priority;
        private set => priority = value;
    }

    public ushort Weight
    {
        get => weight;
        private set => weight = value;
    }

    public ushort Port
    {
        get => port;
        private set => port = value;
    }

    public string Host
    {
        get => host;
        private set => host = value;
    }

    internal DnsRecordSRV(DnsRecordBase dnsRecordBase)
        : base(dnsRecordBase) { }

    public override void Parse(Stream stream)
    {
        var reader = new BigEndianReader(stream);

        Priority = reader.ReadUInt16();
        Weight = reader.ReadUInt16();
        Port = reader.ReadUInt16();
        // The host name follows the six bytes of numbers and may be a pointer to a name elsewhere
        // in the message.
        Host = new DnsNameParser().Parse(stream);
    }
}
