/// <summary>
/// Detects and removes a leading byte order mark. For strings this is the U+FEFF character; for
/// arrays it is the UTF-8 bytes EF BB BF. Input without the mark, including null, comes back
/// unchanged.
/// </summary>
[___0__(107)]
static class Bom {
    internal static bool HasBom(string text) {
        return !string.IsNullOrEmpty(text) && text[0] == '\uFEFF';
    }

    public static string Strip(string text) {
        if (HasBom(text))
            return text.Substring(1);

        return text;
    }

    internal static bool HasBom(byte[] data) {
        return data != null && data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
    }

    public static byte[] Strip(byte[] data) {
        if (HasBom(data))
            return ByteUtils.Last(data, data.Length - 3);

        return data;
    }
}
