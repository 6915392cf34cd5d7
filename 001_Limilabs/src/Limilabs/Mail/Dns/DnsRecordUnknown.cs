using System.IO;

namespace Limilabs.Mail.Dns;

internal class DnsRecordUnknown : DnsRecord
{
    public DnsRecordUnknown(DnsRecordBase dnsRecordBase)
        : base(dnsRecordBase) { }

    public override void Parse(Stream stream)
    {
        int length = RecordBase.Length;
        var reader = new ProtocolReader(stream);
        reader.ReadBytes(length);
    }
}
