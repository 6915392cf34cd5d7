using System.Runtime.InteropServices;

namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// SecPkgContext_Sizes of the Windows security API: sizes of a context's tokens and trailers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SecPkgContext_Sizes
    {
        public uint cbMaxToken;
        public uint cbMaxSignature;
        public uint cbBlockSize;
        public uint cbSecurityTrailer;
    }
}
