/*
 * Holds the DNS header and question fields shared by outgoing queries and parsed responses. Header
 * fields have protected setters, so only subclasses fill them, while Name, QType and QClass have
 * public setters.
 */
namespace Limilabs.Mail.Dns;

internal abstract class DnsPacket
{
    /// <summary>
    /// The id and counts are 16-bit values. Message type, opcode, flags and response code are
    /// separate enums that the subclasses split from, or combine into, one 16-bit flags word.
    /// </summary>
    private ushort transactionId;
    private DnsMessageType messageType;
    private DnsOpCode opCode;
    private DnsHeaderFlags flags;
    private DnsResponseCode responseCode;
    private ushort questionCount;
    private ushort answerCount;
    private ushort authorityCount;
    private ushort additionalCount;
    private string name;
    private QueryType qType;
    private DnsClassType qClass;

    public ushort TransactionId
    {
        get => transactionId;
        protected set => transactionId = value;
    }

    public DnsMessageType MessageType
    {
        get => messageType;
        protected set => messageType = value;
    }

    public DnsOpCode OpCode
    {
        get => opCode;
        protected set => opCode = value;
    }

    public DnsHeaderFlags Flags
    {
        get => flags;
        protected set => flags = value;
    }

    public DnsResponseCode ResponseCode
    {
        get => responseCode;
        protected set => responseCode = value;
    }

    public ushort QuestionCount
    {
        get => questionCount;
        protected set => questionCount = value;
    }

    public ushort AnswerCount
    {
        get => answerCount;
        protected set => answerCount = value;
    }

    public ushort AuthorityCount
    {
        get => authorityCount;
        protected set => authorityCount = value;
    }

    public ushort AdditionalCount
    {
        get => additionalCount;
        protected set => additionalCount = value;
    }

    public string Name
    {
        get => name;
        set => name = value;
    }

    public QueryType QType
    {
        get => qType;
        set => qType = value;
    }

    public DnsClassType QClass
    {
        get => qClass;
        set => qClass = value;
    }

    /// <summary>
    /// Only derived types can create an instance.
    /// </summary>
    protected DnsPacket() { }
}
