/*
 * A TXT record: all its length-prefixed strings are read up to the record's data length and joined
 * into TXT with no separator.
 */
using System.IO;

namespace Limilabs.Mail.Dns;

internal class DnsRecordTXT : DnsRecord
{
    private string txt;

    public string TXT
    {
        get { return txt; }
        private set { txt = value; }
    }

    internal DnsRecordTXT(DnsRecordBase dnsRecordBase)
        : base(dnsRecordBase) { }

    public override void Parse(Stream stream)
    {
        TXT = new DnsTextParser().Parse(stream, RecordBase.Length);
    }
}
