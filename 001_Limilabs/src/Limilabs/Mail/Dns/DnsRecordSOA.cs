/*
 * An SOA record: Parse reads the primary name server and the administrator mailbox as domain
 * names. It then reads five 32-bit big-endian numbers in wire order: serial (kept as Version),
 * refresh, retry (RetRy), expire and the minimum TTL.
 */
using System.IO;
using Mail.IO;

namespace Limilabs.Mail.Dns;

internal class DnsRecordSOA : DnsRecord
{
    private string ns;
    private string admin;
    private uint version;
    private uint refresh;
    private uint retry_;
    private uint expire;
    private int minimumTTL;

    public string NS
    {
        get => ns;
        private set => ns = value;
    }

    public string Admin
    {
        get => admin;
        private set => admin = value;
    }

    public uint Version
    {
        get => version;
        private set => version = value;
    }

    public uint Refresh
    {
        get => refresh;
        private set => refresh = value;
    }

    public uint RetRy
    {
        get => retry_;
        private set => retry_ = value;
    }

    public uint Expire
    {
        get => expire;
        private set => expire = value;
    }

    public int MinimumTTL
    {
        get => minimumTTL;
        private set => minimumTTL = value;
    }

    internal DnsRecordSOA(DnsRecordBase dnsRecordBase)
        : base(dnsRecordBase) { }

    public override void Parse(Stream stream)
    {
        NS = new DnsNameParser().Parse(stream);
        Admin = new DnsNameParser().Parse(stream);

        var reader = new BigEndianReader(stream);
        Version = reader.ReadUInt32();
        Refresh = reader.ReadUInt32();
        RetRy = reader.ReadUInt32();
        Expire = reader.ReadUInt32();
        // The last value is read as signed while the other four are unsigned, so a value above
        // int.MaxValue comes out negative.
        MinimumTTL = reader.ReadInt32();
    }
}
