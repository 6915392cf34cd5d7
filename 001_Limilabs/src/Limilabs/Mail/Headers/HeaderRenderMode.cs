namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// How header text is written: ASCII encodes non-ASCII text as encoded words, UTF8 writes it
    /// as it is.
    /// </summary>
    public enum HeaderRenderMode
    {
        ASCII,
        UTF8,
    }
}
