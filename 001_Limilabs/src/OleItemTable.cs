/// <summary>
/// Moves a reader past an item table without keeping anything. The header includes a UTF-16 name
/// whose byte count is the length field minus 4, followed by a 16-bit entry count. Each entry must
/// carry 62 in its third field, otherwise an exception is thrown, and ends with two OleBlock
/// structures.
/// </summary>
internal class OleItemTable {
    public void Read(DataReader reader) {
        reader.ReadByte();
        reader.ReadByte();
        short nameLength = reader.ReadInt16();
        reader.ReadInt16();
        Encodings.Unicode.GetString(reader.ReadBytes(nameLength - 2 - 2));
        short count = reader.ReadInt16();
        for (int i = 0; i < count; i++) {
            reader.ReadByte();
            reader.ReadByte();
            if (reader.ReadInt16() != 62) {
                throw new System.Exception(Constants.Get(""));
            }
            reader.ReadInt16();
            reader.ReadInt16();
            reader.ReadBytes(14L);
            reader.ReadInt32();
            reader.ReadInt32();
            reader.ReadInt32();
            new OleBlock().Read(reader);
            new OleBlock().Read(reader);
        }
    }
}
