/*
 * Gathers small shared types: a four-word struct; state and token enums for readers, decoders and
 * header parsers; codec, encoder and splitter interfaces; negative reader result codes; a visitor
 * over search expressions; and connection, calendar and body-part enums.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal struct UInt32Quartet
{
    public uint First;
    public uint Second;
    public uint Third;
    public uint Fourth;
}

internal enum ReadState
{
    Start = 0,
    Continue = 1,
    End = 2,
}

internal enum TokenKind
{
    None = 0,
    Word = 1,
    Number = 2,
    Symbol = 3,
    End = 4,
}

/// <summary>
/// Numbering starts at 1, so a default (zero) ImportanceLevel matches no member.
/// </summary>
internal enum ImportanceLevel
{
    Low = 1,
    Normal = 2,
    High = 3,
}

internal enum EncodingOption
{
    Default = 0,
    Unicode = 16,
}

internal enum EmptyOption
{
    None = 0,
}

internal enum Direction
{
    None = 0,
    Forward = 1,
    Backward = 2,
}

internal enum Endianness
{
    Little = 0,
    Big = 1,
}

internal enum ReadMode
{
    Strict = 0,
    Lenient = 1,
}

/// <summary>
/// Options combine bitwise; for example, IgnoreCase | TrimWhitespace is 3, and AllowEmpty adds 4.
/// </summary>
[Flags]
internal enum ParseOptions
{
    None = 0,
    IgnoreCase = 1,
    TrimWhitespace = 2,
    AllowEmpty = 4,
}

internal enum HeaderTokenType
{
    Atom = 0,
    QuotedString = 1,
    DomainLiteral = 2,
    Comment = 3,
    Special = 4,
    Whitespace = 5,
    EncodedWord = 6,
    End = 7,
}

internal enum MessagePartType
{
    Header = 0,
    Text = 1,
    Mime = 2,
    Body = 3,
    BodyStructure = 4,
    Full = 5,
}

internal enum DecoderState
{
    Start = 0,
    Header = 1,
    Body = 2,
    End = 3,
}

internal enum AddressPart
{
    DisplayName = 0,
    LocalPart = 1,
    Domain = 2,
    Group = 3,
    Comment = 4,
}

internal enum FoldingMode
{
    None = 0,
    Fold = 1,
}

internal interface IStructuredValueCodec
{
    string Encode(StructuredValue value);
    byte[] EncodeAsBytes(StructuredValue value);
    StructuredValue Decode(ByteText text);
}

internal interface IHeaderWordEncoder
{
    Limilabs.Mail.Headers.HeaderEncoderConfig Config { get; set; }
    byte[] Decode(string text);
    List<string> Encode(string text, Encoding encoding);
}

/// <summary>
/// Several names share a value (Unknown/Default 0, Text/Plain 1, List/Collection 6, Encoded/Raw 9).
/// A switch cannot list both names of a pair, because duplicate case labels do not compile, and a
/// value's ToString cannot tell which name was meant.
/// </summary>
internal enum ValueKind
{
    Unknown = 0,
    Default = 0,
    Text = 1,
    Plain = 1,
    Number = 2,
    Date = 3,
    Address = 4,
    Token = 5,
    List = 6,
    Collection = 6,
    Parameter = 7,
    Binary = 8,
    Encoded = 9,
    Raw = 9,
}

internal interface ITextSplitter
{
    int Index(ByteText text);
    ByteText[] Split(ByteText text, int maxLength);
}

/// <summary>
/// Each value equals the protocol's version number, 3 for POP3 and 4 for IMAP4.
/// </summary>
internal enum MailProtocolVersion
{
    Pop3 = 3,
    Imap4 = 4,
}

internal enum SearchOrder
{
    Ascending = 0,
    Descending = 1,
}

internal enum NodeKind
{
    Root = 0,
    Element = 1,
    Attribute = 2,
    Text = 3,
    Comment = 4,
    Other = 5,
}

/// <summary>
/// All four codes are negative, so they stay apart from any non-negative count or byte value
/// returned through the same int.
/// </summary>
internal static class ReaderCodes
{
    public const int Invalid = -4;
    public const int Timeout = -3;
    public const int Closed = -2;
    public const int EndOfStream = -1;
}

/// <summary>
/// Values rise with severity, so a threshold test such as level &gt;= Warning selects Warning,
/// Error and Fatal.
/// </summary>
internal enum Severity
{
    Trace = 0,
    Debug = 1,
    Info = 2,
    Warning = 3,
    Error = 4,
    Fatal = 5,
}

/// <summary>
/// There is one Visit overload per expression class. Adding an expression class means adding an
/// overload here and in every implementer.
/// </summary>
internal interface IExpressionVisitor
{
    void Visit(AndExpression expression);
    void Visit(OrExpression expression);
    void Visit(NotExpression expression);
    void Visit(LiteralExpression expression);
    void Visit(FieldExpression expression);
    void Visit(RangeExpression expression);
    void Visit(GroupExpression expression);
}

internal enum ConnectionState
{
    Disconnected = 0,
    Connected = 1,
    Authenticated = 2,
    Selected = 3,
}

/// <summary>
/// Months are zero-based: January is 0, so add 1 to get the 1–12 number DateTime uses.
/// </summary>
internal enum Month
{
    January = 0,
    February = 1,
    March = 2,
    April = 3,
    May = 4,
    June = 5,
    July = 6,
    August = 7,
    September = 8,
    October = 9,
    November = 10,
    December = 11,
}

internal enum BodyPartKind
{
    Text = 0,
    Html = 1,
    Attachment = 2,
}
