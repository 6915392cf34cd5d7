/// <summary>
/// Reads a link record: after a 16-byte signature check it skips fixed fields, an OleBlock and
/// eight bytes, then keeps a length-prefixed payload as Data. Name comes from that payload. If its
/// first eight ASCII bytes match a fixed header, one byte is skipped and the next length minus 9
/// bytes are decoded and trimmed of nulls. Otherwise the whole payload is turned into a Guid, and
/// the Guid constructor throws unless it is exactly 16 bytes.
/// </summary>
internal class OleLinkStream {
    private readonly byte[] signature = new byte[]{4, 0, 0, 0, 130, 0, 224, 0, 116, 197, 183, 16, 26, 130, 224, 8};
    private byte[] data;
    private string name;
    public byte[] Data {
        get {
            return this.data;
        }
        private set {
            this.data = value;
        }
    }
    public string Name {
        get {
            return this.name;
        }
        private set {
            this.name = value;
        }
    }
    public void Read(DataReader reader) {
        if (!ByteArrays.AreEqual(reader.ReadBytes(16L), this.signature)) {
            throw new System.Exception(Constants.Get(""));
        }
        reader.ReadInt16();
        reader.ReadByte();
        reader.ReadByte();
        new OleBlock().Read(reader);
        reader.ReadBytes(8L);
        int length = reader.ReadInt32();
        this.Data = reader.ReadBytes(length);
        DataReader dataReader = new DataReader(new System.IO.MemoryStream(this.Data));
        string header = Encodings.Ascii.GetString(dataReader.ReadBytes(8L));
        if (!Utility.EqualsIgnoreCase(Constants.Get(""), header)) {
            this.Name = new System.Guid(this.Data).ToString();
            return;
        }
        dataReader.ReadByte();
        this.Name = MapiBinary.TrimNulls(Encodings.Ascii.GetString(dataReader.ReadBytes(length - 1 - 8)));
    }
}
