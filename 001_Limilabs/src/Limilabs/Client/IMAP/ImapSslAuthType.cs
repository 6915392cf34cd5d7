namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// The login a server's capabilities call for (CapabilityList.GetPreferredAuthType).
    /// </summary>
    public enum ImapSslAuthType
    {
        /// <summary>No AUTH= method listed: the LOGIN command.</summary>
        None,
        Login,
        Plain,
        CramMD5,
        DigestMD5,
        NTLM,
        GssApi
    }
}
