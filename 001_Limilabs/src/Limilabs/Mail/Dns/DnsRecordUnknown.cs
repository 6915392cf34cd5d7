/*
 * Stands for any record type without its own class. Parse reads and drops the data bytes so the
 * following record starts in the right place.
 */
using System.IO;
using Mail.IO;

namespace Limilabs.Mail.Dns;

internal class DnsRecordUnknown : DnsRecord
{
    public DnsRecordUnknown(DnsRecordBase dnsRecordBase)
        : base(dnsRecordBase) { }

    public override void Parse(Stream stream)
    {
        int length = RecordBase.Length;
        var reader = new BigEndianReader(stream);
        reader.ReadBytes(length);
    }
}
