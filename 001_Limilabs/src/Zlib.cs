/// <summary>
/// Holds zlib return codes and the window-bit and working-buffer limits. Success codes are zero or
/// positive and errors are negative, so a result below 0 means failure. Fifteen window bits give a
/// 32 KB (2^15-byte) history window.
/// </summary>
internal static class ZlibConstants
{
    public const int WindowBitsMax = 15;
    public const int WindowBitsDefault = 15;
    public const int Ok = 0;
    public const int StreamEnd = 1;
    public const int NeedDictionary = 2;
    public const int StreamError = -2;
    public const int DataError = -3;
    public const int BufferError = -5;
    public const int WorkingBufferSizeDefault = 16384;
    public const int WorkingBufferSizeMin = 1024;
}

internal enum CompressionFormat
{
    Zlib = 1950,
    Deflate = 1951,
    GZip = 1952,
}

internal enum CompressionStrategy
{
    Default = 0,
    Filtered = 1,
    HuffmanOnly = 2,
    RunLength = 3,
}

internal enum CompressionLevelKind
{
    None = 0,
    /// <summary>
    /// None and Stored share 0, the level with no compression.
    /// </summary>
    Stored = 0,
    Fastest = 1,
    Fast = 2,
    Best = 9,
    Maximum = 10,
}
