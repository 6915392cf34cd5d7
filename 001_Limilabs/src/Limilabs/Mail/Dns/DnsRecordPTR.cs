/*
 * A PTR record type that keeps the inherited Parse, which reads no bytes.
 */
namespace Limilabs.Mail.Dns;

internal class DnsRecordPTR : DnsRecord
{
    internal DnsRecordPTR(DnsRecordBase dnsRecordBase)
        : base(dnsRecordBase) { }
}
