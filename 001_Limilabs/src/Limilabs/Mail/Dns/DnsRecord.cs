/*
 * Base for typed resource records: it keeps the parsed common part, and its Parse reads nothing,
 * so each subclass overrides it to read its own data.
 */
using System.IO;

namespace Limilabs.Mail.Dns;

internal abstract class DnsRecord
{
    private readonly DnsRecordBase recordBase;

    protected DnsRecordBase RecordBase => recordBase;

    public virtual void Parse(Stream stream) { }

    internal DnsRecord(DnsRecordBase recordBase)
    {
        this.recordBase = recordBase;
    }
}
