/// <summary>
/// Reads the stream's signature and header, then raw attributes one at a time. Checksum failures
/// throw, or are only logged when Lenient is set.
/// </summary>
internal class TnefReader {
    private const int Signature = 574529400;
    private readonly System.IO.BinaryReader reader;
    private bool lenient;
    private ushort legacyKey;
    public bool Lenient {
        get {
            return this.lenient;
        }
        set {
            this.lenient = value;
        }
    }
    public ushort LegacyKey {
        get {
            return this.legacyKey;
        }
        private set {
            this.legacyKey = value;
        }
    }
    public TnefReader(System.IO.BinaryReader reader) {
        this.reader = reader;
    }
    public void ReadHeader() {
        // ReadHeader must run before the first ReadAttribute, because attributes begin after the
        // signature and the 16-bit key.
        this.CheckSignature();
        this.LegacyKey = this.reader.ReadUInt16();
    }
    public void CheckSignature() {
        if (this.reader.ReadInt32() != TnefReader.Signature) {
            throw new System.Exception(Constants.Get(""));
        }
    }
    public TnefAttribute ReadAttribute() {
        if (this.IsEndOfStream) {
            return null;
        }
        TnefAttribute attribute = new TnefAttribute();
        try {
            attribute.Read(this.reader);
        } catch (System.Exception) {
            // A failure that leaves the reader at the end of the stream is treated as a truncated
            // final attribute and ends reading quietly. Failures anywhere else propagate.
            if (this.IsEndOfStream) {
                return null;
            }
            throw;
        }
        if (!attribute.IsChecksumValid()) {
            if (this.Lenient) {
                Limilabs.Client.Log.Write(Constants.Get(""));
            } else {
                throw new System.Exception(Constants.Get(""));
            }
        }
        return attribute;
    }
    private bool IsEndOfStream {
        get {
            // BinaryReader.PeekChar also returns -1 for a stream that cannot seek, so such a
            // stream reads as empty.
            return this.reader.PeekChar() == -1;
        }
    }
}
