namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// SECPKG_CRED flags of AcquireCredentialsHandle.
    /// </summary>
    internal enum CredentialUse
    {
        Inbound = 1,
        Outbound = 2,
        Both = 3
    }
}
