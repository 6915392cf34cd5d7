using System;

/// <summary>
/// Hexadecimal text to bytes.
/// </summary>
internal static class HexString
{
    /// <summary>
    /// The bytes of a hexadecimal string (two digits a byte, the first byte first).
    /// </summary>
    public static byte[] ToBytes(string hex)
    {
        var bytes = new byte[hex.Length / 2];
        for (int i = 0; i < bytes.Length; i++)
            bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
        return bytes;
    }
}
