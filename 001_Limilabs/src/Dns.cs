/*
 * Describes the DNS message header. The masks split the 16-bit flags word into the response bit,
 * opcode, flag bits and response code, and the enums give names for those fields and for record
 * classes and query types. The opcode and message-type values are already shifted into place, so
 * each one compares directly with the header word ANDed with its mask.
 */
using System;

internal static class DnsHeaderMasks
{
    /// <summary>
    /// Example: header word 33152 (32768 + 256 + 128) gives 32768 with Response, 0 (Query) with
    /// OpCode, 384 (RecursionDesired and RecursionAvailable) with Flags, and 0 (NoError) with
    /// ResponseCode.
    /// </summary>
    public const ushort Response = 32768;
    public const ushort OpCode = 30720;
    /// <summary>
    /// This mask also covers bit 64, which has no DnsHeaderFlags member.
    /// </summary>
    public const ushort Flags = 2032;
    public const ushort ResponseCode = 15;
}

internal enum DnsClassType : byte
{
    Reserved = 0,
    Internet = 1,
    Chaos = 3,
    Hesiod = 4,
    None = 254,
    Any = 255,
}

[Flags]
internal enum DnsHeaderFlags : ushort
{
    AuthoritativeAnswer = 1024,
    Truncated = 512,
    RecursionDesired = 256,
    RecursionAvailable = 128,
    AuthenticData = 32,
    CheckingDisabled = 16,
}

internal enum QueryType : uint
{
    None = 0,
    A = 1,
    NS = 2,
    MD = 3,
    MF = 4,
    CNAME = 5,
    SOA = 6,
    MB = 7,
    MG = 8,
    MR = 9,
    Null = 10,
    WKS = 11,
    PTR = 12,
    HINFO = 13,
    MINFO = 14,
    MX = 15,
    TXT = 16,
    RP = 17,
    AFSDB = 18,
    X25 = 19,
    ISDN = 20,
    RT = 21,
    NSAP = 22,
    NSAPPTR = 23,
    SIG = 24,
    KEY = 25,
    PX = 26,
    GPOS = 27,
    AAAA = 28,
    LOC = 29,
    NXT = 30,
    EID = 31,
    NIMLOC = 32,
    SRV = 33,
    ATMA = 34,
    NAPTR = 35,
    KX = 36,
    CERT = 37,
    A6 = 38,
    DNAME = 39,
    SINK = 40,
    OPT = 41,
    TKEY = 249,
    TSIG = 250,
    IXFR = 251,
    AXFR = 252,
    MAILB = 253,
    MAILA = 254,
    ANY = 255,
    TA = 32768,
    DLV = 32769,
}

[Flags]
internal enum DnsOpCode : ushort
{
    Query = 0,
    /// <summary>
    /// InverseQuery 2048 and Status 4096 are opcodes 1 and 2 moved left by 11 bits, into the OpCode
    /// mask's range.
    /// </summary>
    InverseQuery = 2048,
    Status = 4096,
}

[Flags]
internal enum DnsMessageType : ushort
{
    Query = 0,
    Response = 32768,
}

[Flags]
internal enum DnsResponseCode : ushort
{
    NoError = 0,
    FormatError = 1,
    ServerFailure = 2,
    NameError = 3,
    NotImplemented = 4,
    Refused = 5,
    NameExists = 6,
    RecordSetExists = 7,
    RecordSetMissing = 8,
    NotAuthoritative = 9,
    NotZone = 10,
    /// <summary>
    /// Codes from 16 up do not fit in the four bits that ResponseCode masks off, so the header word
    /// alone can never carry them.
    /// </summary>
    BadVersion = 16,
    BadKey = 17,
    BadTime = 18,
    BadMode = 19,
    BadName = 20,
    BadAlgorithm = 21,
}
