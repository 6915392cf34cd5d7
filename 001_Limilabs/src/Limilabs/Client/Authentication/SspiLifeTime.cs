using System.Runtime.InteropServices;

namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// TimeStamp of the Windows security API (SSPI): when a credential or context expires.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SspiLifeTime
    {
        public uint LowPart;
        public int HighPart;
    }
}
