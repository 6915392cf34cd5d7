/*
 * Holds one raw attribute exactly as read from the stream and checks its checksum. TnefReader
 * calls Read and then IsChecksumValid, and TnefParser turns the attribute into a typed value.
 */
using Limilabs.Mail;
using MapiBinary = Limilabs.Mail.Rtf.BinaryPart;

internal class TnefAttribute {
    private AttributeLevel level;
    private AttributeId id;
    private AttributeType type;
    private byte[] data;
    private ushort checksum;
    public AttributeLevel Level {
        get {
            return this.level;
        }
        private set {
            this.level = value;
        }
    }
    public AttributeId Id {
        get {
            return this.id;
        }
        private set {
            this.id = value;
        }
    }
    public AttributeType Type {
        get {
            return this.type;
        }
        private set {
            this.type = value;
        }
    }
    public byte[] Data {
        get {
            return this.data;
        }
        private set {
            this.data = value;
        }
    }
    public void Read(System.IO.BinaryReader reader) {
        // Field order in the stream: a level byte, a 16-bit id, a 16-bit type, a 32-bit data
        // length, the data, then a 16-bit checksum.
        this.Level = (AttributeLevel)reader.ReadByte();
        this.Id = (AttributeId)reader.ReadUInt16();
        this.Type = (AttributeType)reader.ReadUInt16();
        int length = reader.ReadInt32();
        this.Data = reader.ReadBytes(length);
        this.checksum = reader.ReadUInt16();
    }
    public bool IsChecksumValid() {
        // The message-class attribute at message level is exempt from the check and always passes.
        if (this.Level != AttributeLevel.Message ? false : this.Id == AttributeId.MessageClass) {
            return true;
        }
        if (this.ComputeChecksum() != this.checksum) {
            return false;
        }
        return true;
    }
    private ushort ComputeChecksum() {
        ushort sum = 0;
        for (int i = 0; i < this.Data.Length; i++) {
            byte value = this.Data[i];
            // The sum wraps at 65536 because it is a ushort. Bytes 200 and 100 give 300, while a
            // long enough run of 255s wraps around.
            sum += value;
        }
        return sum;
    }
    public override string ToString() {
        return string.Format(Constants.Get(""), (object)this.Id, (object)this.Type, (object)this.GetString(Encodings.Latin1));
    }
    public string GetString(System.Text.Encoding encoding) {
        return MapiBinary.RemoveNulls(encoding.GetString(this.Data));
    }
}
