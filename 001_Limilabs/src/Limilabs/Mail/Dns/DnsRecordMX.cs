/*
 * An MX record: Parse reads the 16-bit preference, then the mail exchanger's domain name, which
 * may be compressed.
 */
using System.IO;
using Mail.IO;

namespace Limilabs.Mail.Dns;

internal class DnsRecordMX : DnsRecord
{
    private ushort preference;
    private string exchange;

    public ushort Preference
    {
        get => preference;
        private set => preference = value;
    }

    public string Exchange
    {
        get => exchange;
        private set => exchange = value;
    }

    internal DnsRecordMX(DnsRecordBase dnsRecordBase)
        : base(dnsRecordBase) { }

    public override void Parse(Stream stream)
    {
        // The preference comes first in the data, so it has to be read before the name.
        Preference = new BigEndianReader(stream).ReadUInt16();
        Exchange = new DnsNameParser().Parse(stream);
    }
}
