/*
 * Unpacks a compressed RTF blob. The constructor computes a checksum over the bytes after a
 * 16-byte header. ReadHeader then reads four little-endian 32-bit fields: compressed size, raw
 * size, compression kind and stored checksum. Decompress returns either the raw bytes or the
 * LZ-decoded text. ReadHeader must run before Decompress, which depends on the size and kind it
 * sets. TryDecompress runs the whole sequence and turns any failure into a logged null.
 */
using Limilabs.Mail;
using DataReader = Mail.IO.LittleEndianReader;

internal class CompressedRtf {
    private readonly DataReader reader;
    private RtfCompression compression;
    private readonly uint crc;
    private readonly int dataLength;
    private int compressedSize;
    private int rawSize;
    private const string RtfPrefix = "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript \\fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\\colortbl\\red0\\green0\\blue0\r\n\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";
    public int CompressedSize {
        get {
            return this.compressedSize;
        }
        private set {
            this.compressedSize = value;
        }
    }
    public int RawSize {
        get {
            return this.rawSize;
        }
        private set {
            this.rawSize = value;
        }
    }
    public CompressedRtf(byte[] data) {
        Guard.NotNull(data, Constants.Get(""));
        Guard.ThrowIf(data.Length < 16, Constants.Get(""));
        this.crc = ComputeCrc(data);
        this.dataLength = data.Length;
        this.reader = new DataReader(new System.IO.MemoryStream(data));
    }
    public void ReadHeader() {
        this.CompressedSize = (int)this.reader.ReadUInt32();
        this.RawSize = (int)this.reader.ReadUInt32();
        this.compression = (RtfCompression)this.reader.ReadUInt32();
        this.CheckCrc();
    }
    private void CheckCrc() {
        uint storedCrc = this.reader.ReadUInt32();
        // A stored checksum of zero skips the comparison, so only a nonzero mismatch is rejected.
        if (storedCrc != 0u && storedCrc != this.crc) {
            throw new System.Exception(Constants.Get(""));
        }
    }
    private static uint ComputeCrc(byte[] data) {
        return Crc32.Compute(data, 16, data.Length - 16);
    }
    public byte[] Decompress() {
        switch (this.compression) {
        case RtfCompression.Uncompressed:
            return this.reader.ReadBytes(this.RawSize);
        case RtfCompression.Compressed:
            return this.DecompressLzfu();
        default:
            throw new System.Exception(Constants.Get("") + this.compression.ToString() + Constants.Get(""));
        }
    }
    private byte[] DecompressLzfu() {
        // Every input byte expands to at most 8 output bytes (a flag byte followed by 8 references of 17 bytes each).
        long maxRawSize = (long)(this.dataLength - 16) * 8L;
        if (this.RawSize < 0 || this.RawSize > maxRawSize) {
            throw new System.IO.InvalidDataException("Invalid compressed RTF size.");
        }
        // The prefix is written ahead of the output so that back-references near the start resolve
        // against its bytes. RawSize excludes the prefix, and it is stripped once decoding ends.
        byte[] output = new byte[Prefix.Length + this.RawSize];
        System.Array.Copy((System.Array)Prefix, 0, (System.Array)output, 0, Prefix.Length);
        int position = Prefix.Length;
        int flagCount = 0;
        int flags = 0;
        while (position < output.Length) {
            // One flag byte governs eight tokens, consumed low bit first: a new byte is read every
            // eighth token, otherwise the previous flags shift right.
            flags = flagCount++ % 8 == 0 ? this.reader.ReadByte() : flags >> 1;
            if ((flags & 1) == 1) {
                int offset = this.reader.ReadByte();
                int length = this.reader.ReadByte();
                // The two bytes hold a 12-bit offset (the first byte plus the high nibble of the
                // second) and a 4-bit count that becomes a length from 2 to 17.
                offset = offset << 4 | length >> 4;
                length = (length & 15) + 2;
                // The offset is absolute within the 4096-byte block holding the write position,
                // moved back one block if it is not behind that position. At position 5000, offset
                // 100 gives 4196. At position 4200, offset 1000 gives 5096, which is not behind,
                // so 1000 is used.
                offset = position / 4096 * 4096 + offset;
                if (offset >= position) {
                    offset -= 4096;
                }
                if (offset < 0 || position + length > output.Length) {
                    throw new System.IO.InvalidDataException("Invalid compressed RTF reference.");
                }
                int end = offset + length;
                // Copying byte by byte lets a reference overlap the bytes it is writing, which
                // repeats a short run.
                while (offset < end) {
                    output[position++] = output[offset++];
                }
            } else {
                output[position++] = this.reader.ReadByte();
            }
        }
        byte[] buffer = output;
        output = new byte[this.RawSize];
        System.Array.Copy((System.Array)buffer, Prefix.Length, (System.Array)output, 0, this.RawSize);
        return output;
    }
    public static byte[] TryDecompress(byte[] data) {
        try {
            CompressedRtf rtf = new CompressedRtf(data);
            rtf.ReadHeader();
            return rtf.Decompress();
        } catch (System.Exception e) {
            Limilabs.Client.Log.Write(e.Message);
            return null;
        }
    }
    private static readonly byte[] Prefix = Encodings.Ascii.GetBytes(RtfPrefix);
}
