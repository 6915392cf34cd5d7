/*
 * Reads the fixed part of a resource record: the owner name, then the big-endian type, class, time
 * to live and data length. The stream is left at the start of the record's data.
 */
using System.IO;
using Mail.IO;

namespace Limilabs.Mail.Dns;

internal class DnsRecordBase
{
    public string Name { get; private set; }
    public QueryType Type { get; private set; }
    public short Length { get; private set; }
    public DnsClassType Class { get; private set; }
    public int TimeToLive { get; private set; }

    public void Parse(Stream stream)
    {
        Name = new DnsNameParser().Parse(stream);

        var reader = new BigEndianReader(stream);
        Type = (QueryType)reader.ReadInt16();
        Class = (DnsClassType)reader.ReadInt16();
        TimeToLive = reader.ReadInt32();
        Length = reader.ReadInt16();
    }
}
