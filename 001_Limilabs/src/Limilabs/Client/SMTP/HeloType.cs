namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// Greeting to send: HELO, EHLO, or EHLO falling back to HELO when the server refuses it.
    /// </summary>
    public enum HeloType
    {
        Helo,
        Ehlo,
        EhloHelo,
    }
}
