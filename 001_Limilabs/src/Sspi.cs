/*
 * Mirrors SSPI and NTLM native types. It covers a two-pointer handle, a 64-bit integer split into
 * halves, security buffer types, the status codes that mean the handshake is not finished, context
 * requirement flags and the NTLM negotiate flags.
 */
using System;

internal struct SecurityHandle
{
    /// <summary>
    /// nint is pointer-sized, so the struct is 8 bytes in a 32-bit process and 16 bytes in a 64-bit
    /// one.
    /// </summary>
    public nint Lower;
    public nint Upper;
}

internal struct SecurityInteger
{
    /// <summary>
    /// The value is HighPart * 2^32 + LowPart, with only the high half signed. For example,
    /// HighPart 1 and LowPart 5 give 4294967301.
    /// </summary>
    public uint LowPart;
    public int HighPart;
}

internal enum SecurityBufferType
{
    Empty = 0,
    Data = 1,
    Token = 2,
    PackageParameters = 3,
    Missing = 4,
    Extra = 5,
    StreamTrailer = 6,
    StreamHeader = 7,
}

/// <summary>
/// 590610 is 0x00090312, SEC_I_CONTINUE_NEEDED. These are positive, non-error codes, and success
/// (0) has no member here.
/// </summary>
internal enum SecurityStatus
{
    ContinueNeeded = 590610,
    CompleteNeeded = 590611,
    CompleteAndContinue = 590612,
}

[Flags]
internal enum ContextRequirements
{
    None = 0,
    MutualAuthentication = 2,
    ReplayDetect = 4,
    SequenceDetect = 8,
    Confidentiality = 16,
    UseSessionKey = 32,
    PromptForCredentials = 64,
    UseSuppliedCredentials = 128,
    AllocateMemory = 256,
    UseDceStyle = 512,
    Datagram = 1024,
    Connection = 2048,
    CallLevel = 4096,
    FragmentSupplied = 8192,
    ExtendedError = 16384,
    Stream = 32768,
    Integrity = 65536,
    Identify = 131072,
    NullSession = 262144,
    ManualCredentialValidation = 524288,
    Reserved = 1048576,
    FragmentToFit = 2097152,
}

/// <summary>
/// Negotiate56 is bit 31 (2147483648), which is why the enum uses uint: a signed int cannot hold
/// it.
/// </summary>
[Flags]
internal enum NtlmFlags : uint
{
    NegotiateUnicode = 1u,
    NegotiateOem = 2u,
    RequestTarget = 4u,
    Reserved10 = 8u,
    NegotiateSign = 16u,
    NegotiateSeal = 32u,
    NegotiateDatagram = 64u,
    NegotiateLmKey = 128u,
    Reserved9 = 256u,
    NegotiateNtlm = 512u,
    Reserved8 = 1024u,
    Anonymous = 2048u,
    OemDomainSupplied = 4096u,
    OemWorkstationSupplied = 8192u,
    Reserved7 = 16384u,
    AlwaysSign = 32768u,
    TargetTypeDomain = 65536u,
    TargetTypeServer = 131072u,
    Reserved6 = 262144u,
    ExtendedSessionSecurity = 524288u,
    Identify = 1048576u,
    Reserved5 = 2097152u,
    RequestNonNtSessionKey = 4194304u,
    TargetInfo = 8388608u,
    Reserved4 = 16777216u,
    NegotiateVersion = 33554432u,
    Reserved3 = 67108864u,
    Reserved2 = 134217728u,
    Reserved1 = 268435456u,
    Negotiate128 = 536870912u,
    KeyExchange = 1073741824u,
    Negotiate56 = 2147483648u,
}
