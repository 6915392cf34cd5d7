/*
 * The values are single bits, so they combine with |: MutualAuth | Confidentiality is 0x12.
 */
using System;

namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// ISC_REQ flags of InitializeSecurityContext.
    /// </summary>
    [Flags]
    internal enum ContextFlags
    {
        Delegate = 0x00000001,
        MutualAuth = 0x00000002,
        ReplayDetect = 0x00000004,
        SequenceDetect = 0x00000008,
        Confidentiality = 0x00000010,
        Connection = 0x00000800,
        Integrity = 0x00010000
    }
}
