/// <summary>
/// The line end of mail data (CRLF) as bytes.
/// </summary>
internal static class __0___00__
{
    public static readonly byte[] _0 = { 13, 10 };
}
