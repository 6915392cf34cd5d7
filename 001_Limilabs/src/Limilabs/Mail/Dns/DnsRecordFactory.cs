/*
 * Reads one resource record from a stream. The common part is parsed first, so its Type is known
 * and the stream sits at the record data. Create then picks the matching subclass, whose Parse
 * reads that data.
 */
using System.IO;

namespace Limilabs.Mail.Dns;

internal static class DnsRecordFactory
{
    public static DnsRecord Parse(Stream stream)
    {
        var recordBase = new DnsRecordBase();
        recordBase.Parse(stream);

        var record = Create(recordBase);
        // Each subclass has to consume exactly its own data, because any byte left over or read
        // past the end shifts every record read after it.
        record.Parse(stream);

        return record;
    }

    private static DnsRecord Create(DnsRecordBase recordBase)
    {
        // Types with no case here become DnsRecordUnknown, which skips the data by its length so
        // the next record still starts at the right byte.
        return recordBase.Type switch
        {
            QueryType.A => new DnsRecordA(recordBase),
            QueryType.AAAA => new DnsRecordAAAA(recordBase),
            QueryType.MX => new DnsRecordMX(recordBase),
            QueryType.RP => new DnsRecordRP(recordBase),
            QueryType.MR => new DnsRecordMR(recordBase),
            QueryType.MB => new DnsRecordMB(recordBase),
            QueryType.MG => new DnsRecordMG(recordBase),
            QueryType.NS => new DnsRecordNS(recordBase),
            QueryType.CNAME => new DnsRecordCName(recordBase),
            QueryType.PTR => new DnsRecordPTR(recordBase),
            QueryType.HINFO => new DnsRecordHInfo(recordBase),
            QueryType.MINFO => new DnsRecordMINFO(recordBase),
            QueryType.X25 => new DnsRecordX25(recordBase),
            QueryType.TXT => new DnsRecordTXT(recordBase),
            QueryType.LOC => new DnsRecordLOC(recordBase),
            QueryType.SOA => new DnsRecordSOA(recordBase),
            QueryType.SRV => new DnsRecordSRV(recordBase),
            QueryType.AFSDB => new DnsRecordAFSDB(recordBase),
            QueryType.ATMA => new DnsRecordATMA(recordBase),
            QueryType.ISDN => new DnsRecordISDN(recordBase),
            QueryType.RT => new DnsRecordRT(recordBase),
            QueryType.WKS => new DnsRecordWKS(recordBase),
            _ => new DnsRecordUnknown(recordBase),
        };
    }
}
