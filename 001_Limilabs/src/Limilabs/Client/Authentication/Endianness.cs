namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// Data representation asked of InitializeSecurityContext (SECURITY_NATIVE_DREP,
    /// SECURITY_NETWORK_DREP).
    /// </summary>
    internal enum Endianness
    {
        Network = 0x00,
        Native = 0x10
    }
}
