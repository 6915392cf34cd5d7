namespace Limilabs.Client.POP3
{
    /// <summary>
    /// The login Pop3Extensions.PrepareAuthentication picks from the server's capabilities;
    /// Auto when none is known.
    /// </summary>
    internal enum AuthenticationMethod
    {
        Auto,
        UserPass,
        Plain,
        DigestMD5,
        CramMD5,
        APOP,
        NTLM,
        GSSAPI,
    }
}
