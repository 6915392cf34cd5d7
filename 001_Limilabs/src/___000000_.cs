using System.Text;

/// <summary>
/// Text encodings of mail data: __00 is US-ASCII.
/// </summary>
internal static class ___000000_
{
    public static readonly Encoding __00 = Encoding.ASCII;
}
