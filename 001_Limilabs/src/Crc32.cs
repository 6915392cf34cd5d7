/// <summary>
/// Computes a table-driven CRC over a byte range, least significant bit first. The 256-entry table
/// is built once when the class is initialized. Compute starts from zero and applies no final
/// inversion, so the value CompressedRtf compares with its stored checksum is exactly this raw
/// register.
/// </summary>
internal class Crc32 {
    private static readonly uint[] Table = CreateTable();

    public static uint Compute(byte[] buffer, int offset, int count) {
        uint crc = 0u;
        int end = offset + count;
        for (int position = offset; position < end; position++) {
            int index = ((int)crc ^ buffer[position]) & 255;
            crc = Crc32.Table[index] ^ (crc >> 8);
        }
        return crc;
    }

    private static uint[] CreateTable() {
        uint[] table = new uint[256];
        for (uint entry = 0u; entry < 256u; entry++) {
            uint value = entry;
            for (int bit = 0; bit < 8; bit++) {
                if ((value & 1u) == 1u) {
                    value = 3988292384u ^ (value >> 1);
                } else {
                    value = value >> 1;
                }
            }
            table[(int)entry] = value;
        }
        return table;
    }
}
