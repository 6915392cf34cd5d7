/*
 * Parses a whole DNS reply from one stream: the header words, a single question entry, then the
 * answer, authority and additional records, each section sized by its count from the header.
 * Records are read back to back, so the sections must be parsed in this order. GetRecords then
 * picks the answers of one record type.
 */
using System.Collections.Generic;
using System.IO;
using Mail.IO;

namespace Limilabs.Mail.Dns;

internal class DnsResponse : DnsPacket
{
    private string questionName;
    private DnsRecord[] answers;
    private DnsRecord[] authorities;
    private DnsRecord[] additionals;

    public string QuestionName
    {
        get => questionName;
        private set => questionName = value;
    }

    public DnsRecord[] Answers
    {
        get => answers;
        private set => answers = value;
    }

    public DnsRecord[] Authorities
    {
        get => authorities;
        private set => authorities = value;
    }

    public DnsRecord[] Additionals
    {
        get => additionals;
        private set => additionals = value;
    }

    internal void Parse(byte[] data)
    {
        // The stream must begin at the first byte of the message, because compressed names jump to
        // offsets counted from there.
        Parse(new MemoryStream(data));
    }

    internal void Parse(Stream stream)
    {
        var protocolReader = new BigEndianReader(stream);

        TransactionId = protocolReader.ReadUInt16();
        SetFlags(protocolReader.ReadUInt16());
        QuestionCount = protocolReader.ReadUInt16();
        AnswerCount = protocolReader.ReadUInt16();
        AuthorityCount = protocolReader.ReadUInt16();
        AdditionalCount = protocolReader.ReadUInt16();
        QuestionName = new DnsNameParser().Parse(stream);
        QType = (QueryType)protocolReader.ReadUInt16();
        QClass = (DnsClassType)protocolReader.ReadUInt16();
        ParseAnswers(stream);
        ParseAuthorities(stream);
        ParseAdditionals(stream);
    }

    private void SetFlags(ushort flags)
    {
        // The masks 0x8000, 0x7800, 0x07F0 and 0x000F take bits 15, 14–11, 10–4 and 3–0 of the
        // flags word. The values stay in place, unshifted, before the enum cast.
        MessageType = (DnsMessageType)(flags & 32768);
        OpCode = (DnsOpCode)(flags & 30720);
        Flags = (DnsHeaderFlags)(flags & 2032);
        ResponseCode = (DnsResponseCode)(flags & 15);
    }

    private void ParseAdditionals(Stream stream)
    {
        Additionals = new DnsRecord[AdditionalCount];
        for (int i = 0; i < AdditionalCount; i++)
        {
            Additionals[i] = DnsRecordFactory.Parse(stream);
        }
    }

    private void ParseAuthorities(Stream stream)
    {
        Authorities = new DnsRecord[AuthorityCount];
        for (int i = 0; i < AuthorityCount; i++)
        {
            Authorities[i] = DnsRecordFactory.Parse(stream);
        }
    }

    private void ParseAnswers(Stream stream)
    {
        Answers = new DnsRecord[AnswerCount];
        for (int i = 0; i < AnswerCount; i++)
        {
            Answers[i] = DnsRecordFactory.Parse(stream);
        }
    }

    public List<T> GetRecords<T>() where T : DnsRecord
    {
        // Only Answers is searched. Any record that is not a T becomes null under as and is then
        // removed, so the answer order is kept.
        List<T> records = new List<DnsRecord>(Answers).ConvertAll(record => record as T);
        records.RemoveAll(record => record == null);
        return records;
    }
}
