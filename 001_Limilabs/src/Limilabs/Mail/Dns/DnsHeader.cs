/*
 * Builds the bytes of a DNS query. The constructor fixes a one-question recursive query with
 * transaction id 1. GetBytes writes the six header words, then the question name encoded by
 * MakePayload as length-prefixed labels, then the type and class. Header fields live in the
 * DnsPacket base, while the queried name is kept in its own field.
 */
using System;
using System.Globalization;
using System.IO;

namespace Limilabs.Mail.Dns;

internal class DnsHeader : DnsPacket
{
    private readonly string domain;

    public string Domain => domain;

    public DnsHeader(string domain, QueryType type, DnsClassType dnsClass)
    {
        this.domain = domain;
        QType = type;
        QClass = dnsClass;
        // Every query built here carries id 1, and nothing in this class changes it.
        TransactionId = 1;
        MessageType = DnsMessageType.Query;
        OpCode = DnsOpCode.Query;
        Flags = DnsHeaderFlags.RecursionDesired;
        QuestionCount = 1;
    }

    private byte[] MakePayload()
    {
        // PTR queries use the name built by GetReverseName. Every other type first converts the
        // domain to its ASCII (IDNA) form, so Unicode labels become xn-- labels.
        string name = QType == QueryType.PTR ? GetReverseName() : new IdnMapping().GetAscii(Domain);

        MemoryStream stream = new MemoryStream();
        // Each dot-separated label is written as a length byte followed by its bytes, and a zero
        // byte ends the name; "mail.example.com" becomes 4 mail 7 example 3 com 0.
        foreach (string v in name.Split('.'))
        {
            var bytes = Encodings.Default.GetBytes(v);
            stream.WriteByte((byte)bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }
        stream.WriteByte(0);
        return stream.ToArray();
    }

    private string GetReverseName()
    {
        // Splits the domain into at most four parts and hands them to the format in reverse order.
        var members = Domain.Split(new[] { '.' }, 4);

        string resultFormat = "";

        return string.Format(resultFormat, members[3], members[2], members[1], members[0]);
    }

    public byte[] GetBytes()
    {
        ushort flags = (ushort)((ushort)MessageType | (ushort)OpCode | (ushort)Flags);
        byte[] idBytes = BitConverter.GetBytes((ushort)(EndianConverter.HostToNetworkOrder(TransactionId) >> 16));
        byte[] flagBytes = BitConverter.GetBytes((ushort)(EndianConverter.HostToNetworkOrder(flags) >> 16));
        byte[] questionCountBytes = BitConverter.GetBytes((ushort)(EndianConverter.HostToNetworkOrder(QuestionCount) >> 16));
        byte[] answerCountBytes = BitConverter.GetBytes((ushort)(EndianConverter.HostToNetworkOrder(AnswerCount) >> 16));
        byte[] authorityCountBytes = BitConverter.GetBytes((ushort)(EndianConverter.HostToNetworkOrder(AuthorityCount) >> 16));
        byte[] additionalCountBytes = BitConverter.GetBytes((ushort)(EndianConverter.HostToNetworkOrder(AdditionalCount) >> 16));
        byte[] typeBytes = BitConverter.GetBytes((ushort)(EndianConverter.HostToNetworkOrder((ushort)QType) >> 16));
        byte[] classBytes = BitConverter.GetBytes((ushort)(EndianConverter.HostToNetworkOrder((byte)QClass) >> 16));
        byte[] question = MakePayload();

        // The order follows the DNS message layout: id, flags, the four section counts, then the
        // question name, type and class.
        MemoryStream stream = new MemoryStream();
        stream.Write(idBytes, 0, idBytes.Length);
        stream.Write(flagBytes, 0, flagBytes.Length);
        stream.Write(questionCountBytes, 0, questionCountBytes.Length);
        stream.Write(answerCountBytes, 0, answerCountBytes.Length);
        stream.Write(authorityCountBytes, 0, authorityCountBytes.Length);
        stream.Write(additionalCountBytes, 0, additionalCountBytes.Length);
        stream.Write(question, 0, question.Length);
        stream.Write(typeBytes, 0, typeBytes.Length);
        stream.Write(classBytes, 0, classBytes.Length);
        return stream.ToArray();
    }
}
