/// <summary>
/// The compression type in the header of a compressed RTF stream (MS-OXRTFCP): the ASCII
/// letters "LZFu" or "MELA" read as a little-endian number.
/// </summary>
internal enum RtfCompression : uint
{
    Compressed = 0x75465A4C,
    Uncompressed = 0x414C454D,
}
