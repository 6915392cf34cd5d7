/// <summary>
/// The line end of mail data (CRLF) as bytes.
/// </summary>
internal static class CrLf
{
    public static readonly byte[] Bytes = { 13, 10 };
}
