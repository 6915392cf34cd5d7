namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// What Smtp.UseBestLogin does: Plain is AUTH LOGIN, AuthPlain is AUTH PLAIN; the Try values
    /// upgrade with STARTTLS first where they can.
    /// </summary>
    internal enum SmtpBestAuthenticationMethod
    {
        Plain,
        AuthPlain,
        CramMD5,
        DigestMD5,
        TryStartTLS,
        TrySsl,
        TryStartTLSP,
    }
}
