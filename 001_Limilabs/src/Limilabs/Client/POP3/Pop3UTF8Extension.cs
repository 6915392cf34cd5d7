namespace Limilabs.Client.POP3
{
    /// <summary>
    /// UTF8 extension (RFC 6856).
    /// </summary>
    public class Pop3UTF8Extension : Pop3Extension
    {
        internal Pop3UTF8Extension()
            : base("UTF8") {}
    }
}
