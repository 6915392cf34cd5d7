namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// SECBUFFER types of a security buffer.
    /// </summary>
    internal enum BufferTypes
    {
        Empty = 0,
        Data = 1,
        Token = 2,
        Padding = 9,
        Stream = 10
    }
}
