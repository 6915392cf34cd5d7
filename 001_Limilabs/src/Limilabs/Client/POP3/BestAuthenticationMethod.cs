namespace Limilabs.Client.POP3
{
    /// <summary>
    /// What Pop3.UseBestLogin does: TrySSL upgrades with STLS first where it can, then logs in
    /// with USER/PASS.
    /// </summary>
    internal enum BestAuthenticationMethod
    {
        Apop,
        Plain,
        CramMD5,
        DigestMD5,
        TrySSL,
    }
}
