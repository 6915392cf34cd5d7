namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// The AUTH method the server's EHLO reply suggests; None when it has no AUTH extension,
    /// Unknown when AUTH lists no method, NotSupported when no listed method can be used.
    /// </summary>
    internal enum PreferredAuthenticationMethod
    {
        NotSupported,
        Unknown,
        None,
        Login,
        Plain,
        DigestMD5,
        CramMD5,
        NTLM,
        GssApi,
    }
}
