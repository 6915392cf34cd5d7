using System;
using System.Runtime.InteropServices;

namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// SecHandle of the Windows security API (SSPI): a credential or context handle.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SSPIHandle
    {
        public IntPtr LowPart;
        public IntPtr HighPart;
    }
}
