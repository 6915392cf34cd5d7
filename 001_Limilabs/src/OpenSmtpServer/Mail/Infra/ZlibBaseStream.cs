/*
 * Compresses or decompresses through a ZlibCodec for the Zlib and GZip flavors, working in either
 * direction through either Read or Write. The first Read or Write locks the stream as a reader or
 * a writer, and the codec and working buffer are created lazily on first use. Write feeds the
 * caller's bytes to the codec and writes its output to the inner stream. Read fills the working
 * buffer from the inner stream and lets the codec write into the caller's buffer. Close runs
 * Finish, which drains the codec and handles the GZip trailer, then End, then closes the inner
 * stream unless leaveOpen is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.IO.Compression;
namespace OpenSmtpServer.Mail.Infra
{
    internal partial class ZlibBaseStream : System.IO.Stream
    {
        /// <summary>
        /// Zero for any flavor other than GZip, where no CRC is kept.
        /// </summary>
        internal int Crc32
        {
            get
            {
                if (this.crc == null)
                    return 0;
                return this.crc.Result;
            }
        }
        /// <summary>
        /// Only the GZip flavor gets a CrcCalculator, and its presence is what Write, Read and
        /// Finish test to decide whether to track the checksum. The buffer size is 16384 bytes
        /// unless ZlibStream.BufferSize changes it before WorkingBuffer is first allocated.
        /// </summary>
        public ZlibBaseStream(System.IO.Stream stream, ZlibCompressionMode compressionMode,
        ZlibCompressionLevel level, ZlibStreamFlavor flavor, bool leaveOpen)
        {
            this.streamMode = ZlibBaseStream.StreamMode.Undefined;
            this.bufferSize = (16 * 1024);
            this.singleByteBuffer = new byte[1];
            this.flushMode = global::ZlibFlushType.None;
            this.innerStream = stream;
            this.leaveOpen = leaveOpen;
            this.compressionMode = compressionMode;
            this.flavor = flavor;
            this.compressionLevel = level;
            if (flavor == global::ZlibStreamFlavor.GZip)
                this.crc = new CrcCalculator();
        }
        protected internal bool WantCompress
        {
            get
            {
                return (this.compressionMode == global::ZlibCompressionMode.Compress);
            }
        }
        /// <summary>
        /// Because the codec is built on first access, a strategy set before the first Read or
        /// Write is still applied. Only the Zlib flavor asks the codec for the RFC 1950 header, and
        /// the strategy is applied only when deflating.
        /// </summary>
        private ZlibCodec Codec
        {
            get
            {
                if (this.codec == null)
                {
                    bool wantRfc1950Header = (this.flavor == global::ZlibStreamFlavor.Zlib);
                    this.codec = new ZlibCodec();
                    if (this.compressionMode == global::ZlibCompressionMode.Decompress)
                        this.codec.InitializeInflate(wantRfc1950Header);
                    else
                    {
                        this.codec.Strategy = this.strategy;
                        this.codec.InitializeDeflate(this.compressionLevel, wantRfc1950Header);
                    }
                }
                return this.codec;
            }
        }
        /// <summary>
        /// Allocated once at bufferSize on first use. It is the codec's output area while writing
        /// and its input area while reading.
        /// </summary>
        private byte[] WorkingBuffer
        {
            get
            {
                if (this.workingBuffer == null)
                    this.workingBuffer = new byte[this.bufferSize];
                return this.workingBuffer;
            }
        }
        /// <summary>
        /// The CRC is updated over the caller's bytes before any check, so in GZip compression it
        /// covers the uncompressed input. A stream that has already been read throws here, because
        /// one instance works in one direction only.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (this.crc != null)
                this.crc.Update(buffer, offset, count);
            if (this.streamMode == ZlibBaseStream.StreamMode.Undefined)
                this.streamMode = ZlibBaseStream.StreamMode.Writer;
            else if (this.streamMode != ZlibBaseStream.StreamMode.Writer)
                throw new ZlibException(global::ProtectedStrings.Get("xfE7FsPyL7l4K2Nv22vI7A=="));
            // A zero-length write still locks the mode and updates the CRC, but never touches the
            // codec.
            if (count == 0)
                return;
            this.Codec.InputBuffer = buffer;
            this.codec.NextIn = offset;
            this.codec.AvailableBytesIn = count;
            bool done = false;
            // Each pass reuses the working buffer as output and writes whatever the codec produced
            // to the inner stream. The loop ends when all input is consumed and the output buffer
            // was not filled, because a full buffer means more output may be pending. Example:
            // with a 16384-byte buffer, a pass that produces 16384 bytes leaves AvailableBytesOut
            // at 0, so another pass runs even though the input is used up.
            do
            {
                this.codec.OutputBuffer = this.WorkingBuffer;
                this.codec.NextOut = 0;
                this.codec.AvailableBytesOut = this.workingBuffer.Length;
                int rc = this.WantCompress ? this.codec.Deflate(this.flushMode) : this.codec.Inflate(this.flushMode);
                // Any codec result other than 0 or 1 becomes a ZlibException carrying the codec's
                // message.
                if (rc != 0 && rc != 1)
                    throw new ZlibException((string)
                    (this.WantCompress ? global::ProtectedStrings.Get("f7C8pho1HuvG7fSN/mAP1Q==") : global::ProtectedStrings.Get("Tr4IN0SylY91p6bgnQfQFw==")) + global::ProtectedStrings.Get("TM1AU+8/d2Vs0p8IQg0yIQ==") + this.codec.Message);
                this.innerStream.Write(this.workingBuffer, 0, this.workingBuffer.Length
                - this.codec.AvailableBytesOut);
                done = this.codec.AvailableBytesIn == 0 && this.codec.AvailableBytesOut != 0;
                // When GZip is decompressed through Write, the loop stops with 8 input bytes left
                // unconsumed, the size of the CRC and size trailer that follows GZip data.
                if (this.flavor == ZlibStreamFlavor.GZip && !this.WantCompress)
                    done = this.codec.AvailableBytesIn == 8 && this.codec.AvailableBytesOut != 0;
            } while (!done);
        }
        /// <summary>
        /// Returns at once if no codec was ever created, that is, if the stream was neither read
        /// nor written.
        /// </summary>
        private void Finish()
        {
            if (this.codec == null)
                return;
            // For writers, calls the codec with the Finish flush until it has emitted everything,
            // using the same completion test as Write.
            if (this.streamMode == ZlibBaseStream.StreamMode.Writer)
            {
                bool done = false;
                do
                {
                    this.codec.OutputBuffer = this.WorkingBuffer;
                    this.codec.NextOut = 0;
                    this.codec.AvailableBytesOut = this.workingBuffer.Length;
                    int rc = this.WantCompress ? this.codec.Deflate(global::ZlibFlushType.Finish) : this.codec.Inflate(global::ZlibFlushType.Finish);
                    // The error text carries the codec's message when there is one and the numeric
                    // result otherwise.
                    if (rc != 1 && rc != 0)
                    {
                        string verb = string.Concat(
                        this.WantCompress ? global::ProtectedStrings.Get("ux/+IexijLrBLd37IOx+Wg==") : global::ProtectedStrings.Get("r2lsz+ZIl7x/dnhxKdgetA=="), global::ProtectedStrings.Get("hcahvxo2riUoNQV2vb+cyA=="));
                        if (this.codec.Message == null)
                            throw new ZlibException(string.Format(global::ProtectedStrings.Get("HciCDZ5gVPfaUxNWd9nO9DuE1elN2d99gnQD3aKzUhgbGqD9v7C2epPcq8VQ0ebl"), verb, rc));
                        else
                            throw new ZlibException(verb + global::ProtectedStrings.Get("M2NYeOLK2iDaw/COQifJ/Q==") + this.codec.Message);
                    }
                    // Passes that produced nothing are skipped, so no zero-length write reaches
                    // the inner stream.
                    if (this.workingBuffer.Length - this.codec.AvailableBytesOut > 0)
                        this.innerStream.Write(this.workingBuffer, 0, this.workingBuffer.Length - this.codec.AvailableBytesOut);
                    done = this.codec.AvailableBytesIn == 0 && this.codec.AvailableBytesOut != 0;
                    if (this.flavor == ZlibStreamFlavor.GZip && !this.WantCompress)
                        done = this.codec.AvailableBytesIn == 8 && this.codec.AvailableBytesOut != 0;
                } while (!done);
                this.Flush();
                // A GZip writer appends the trailer after the inner stream is flushed; a GZip
                // writer that decompresses has no trailer to write and throws instead.
                if (this.flavor == ZlibStreamFlavor.GZip)
                {
                    // The trailer holds the CRC of all written bytes and the input size, 4 bytes
                    // each from BitConverter, so their byte order is the platform's. The size is
                    // kept modulo 2^32: 5 GiB of input gives 5368709120 & 0xffffffff = 1073741824.
                    if (this.WantCompress)
                    {
                        int crc32 = this.crc.Result;
                        this.innerStream.Write(System.BitConverter.GetBytes(crc32), 0, 4);
                        int inputSize = (int) (this.crc.TotalBytesRead & 0xffffffffL);
                        this.innerStream.Write(System.BitConverter.GetBytes(inputSize), 0, 4);
                    }
                    else
                        throw new ZlibException(global::ProtectedStrings.Get("0XqHiAY0E+WKCQSQ7NCS/AV9xIQlw3dlhZIZAj8Q3iXkRMmqIzvwYK6EH0GAXJlx"));
                }
            }
            else
                if (this.streamMode == ZlibBaseStream.StreamMode.Reader && this.flavor == ZlibStreamFlavor.GZip)
                {
                    // For GZip readers, the trailer after the compressed data is checked against
                    // what was decompressed, and readers that compress throw instead. Nothing is
                    // checked when no bytes were ever produced, as for an empty input.
                    if (!this.WantCompress)
                    {
                        if (this.codec.TotalBytesOut == 0)
                            return;
                        byte[] trailer = new byte[8];
                        int expectedCrc, actualCrc, expectedSize, actualSize;
                        // The trailer may sit partly in the codec's unconsumed input, and the
                        // remaining bytes are read from the inner stream. Example: with 3 bytes
                        // left in the buffer, those 3 are copied and 5 more are read; a shorter
                        // read throws.
                        if (this.codec.AvailableBytesIn < 8)
                        {
                            System.Array.Copy(this.codec.InputBuffer, this.codec.NextIn,
                            trailer, 0, this.codec.AvailableBytesIn);
                            int bytesNeeded = 8 - this.codec.AvailableBytesIn;
                            int bytesRead = this.innerStream.Read(trailer, this.codec.AvailableBytesIn, bytesNeeded);
                            if (bytesNeeded != bytesRead)
                                throw new ZlibException(string.Format(global::ProtectedStrings.Get("CkXlJ3UC0EvLW+bUOXliJ7XO0ZM+THb/agwYIcWl7eN697vzNd9Kp8Dk1OGHu7Sk"), this.codec.AvailableBytesIn + bytesRead));
                        }
                        else
                            System.Array.Copy(this.codec.InputBuffer, this.codec.NextIn,
                            trailer, 0, trailer.Length);
                        // The first 4 trailer bytes are the expected CRC and the next 4 the
                        // expected size. They are compared with the running CRC and with the
                        // output count modulo 2^32, and any mismatch throws.
                        expectedCrc = System.BitConverter.ToInt32(trailer, 0);
                        actualCrc = this.crc.Result;
                        expectedSize = System.BitConverter.ToInt32(trailer, 4);
                        actualSize = (int) (this.codec.TotalBytesOut & 0xffffffffL);
                        if (actualCrc != expectedCrc)
                            throw new ZlibException(string.Format(
                            global::ProtectedStrings.Get("/6bERmHK2KvQb0cKXCBNbmkBOLtNiqgedfO341gWwCfsENiDiHoxhgL965rSdD26"), actualCrc, expectedCrc));
                        if (actualSize != expectedSize)
                            throw new ZlibException(string.Format(
                            global::ProtectedStrings.Get("/6bERmHK2KvQb0cKXCBNbmkBOLtNiqgedfO341gWwCfsENiDiHoxhgL965rSdD26"), actualSize, expectedSize));
                    }
                    else
                        throw new ZlibException(
                        global::ProtectedStrings.Get("QsOw60lJxwNbvzwlQekCGEzMUEK+qySjXjTWl+ARTPQ="));
                }
        }
        /// <summary>
        /// Ends the codec in the direction it was set up for and clears the field.
        /// </summary>
        private void End()
        {
            if (this.Codec == null)
                return;
            if (this.WantCompress)
                this.codec.EndDeflate();
            else
                this.codec.EndInflate();
            this.codec = null;
        }
        /// <summary>
        /// A null inner stream marks a stream that is already closed, so repeated Close calls do
        /// nothing. The finally block ends the codec and releases the inner stream even when Finish
        /// throws, for example on a CRC mismatch.
        /// </summary>
        public override void Close()
        {
            if (this.innerStream == null)
                return;
            try
            {
                this.Finish();
            }
            finally
            {
                this.End();
                if (!leaveOpen)
                    this.innerStream.Close();
                this.innerStream = null;
            }
        }
        public override void Flush()
        {
            // Only the inner stream is flushed; bytes still held inside the codec are not pushed
            // out here.
            this.innerStream.Flush();
        }
        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            // Seeking is unsupported and Position throws too, while Length and SetLength pass
            // through to the inner stream.
            throw new System.NotSupportedException();
        }
        public override void SetLength(long value)
        {
            this.innerStream.SetLength(value);
        }
        /// <summary>
        /// Reads one byte at a time so that nothing after the terminator is taken from the inner
        /// stream, where the compressed data follows. The terminator is dropped and the rest is
        /// decoded with GZipConstants.HeaderEncoding; if the stream ends before a zero byte, it
        /// throws.
        /// </summary>
        private string ReadZeroTerminatedString()
        {
            System.Collections.Generic.List<byte> bytes = new System.Collections.Generic.List<byte>();
            bool done = false;
            do
            {
                if (this.innerStream.Read(this.singleByteBuffer, 0, 1) != 1)
                    throw new ZlibException(global::ProtectedStrings.Get("0XqHiAY0E+WKCQSQ7NCS/NXmGTnEUK5YLO4E+N6XnRjTLHKuIqVkAtha3SasbOeB"));
                if (this.singleByteBuffer[0] == 0)
                    done = true;
                else
                    bytes.Add(this.singleByteBuffer[0]);
            } while (!done);
            byte[] data = bytes.ToArray();
            return global::GZipConstants.HeaderEncoding.GetString(data, 0, data.Length);
        }
        /// <summary>
        /// Parses the fixed 10-byte GZip header and the optional parts flagged in its fourth byte.
        /// It returns 0 when the inner stream is already at its end, which Read treats as an empty
        /// stream. A partial header or unexpected leading bytes throw.
        /// </summary>
        private int ReadGzipHeader()
        {
            int totalBytesRead = 0;
            byte[] header = new byte[10];
            int bytesRead = this.innerStream.Read(header, 0, header.Length);
            if (bytesRead == 0)
                return 0;
            else if (bytesRead != 10)
                throw new ZlibException(
                global::ProtectedStrings.Get("+y/HZSpT0p6hReqHEYltcUJ4A9ila3a3BHF0Hyyp5gs="));
            else if (header[0] != 31 || header[1] != 139 || header[2] != 8)
                throw new ZlibException(
                    global::ProtectedStrings.Get("1EBuBxKBwp8HsUe0x+S3dg=="));
            else
            {
                // Bytes 4 to 7 hold the modification time as seconds after the Unix epoch.
                int timeStamp = System.BitConverter.ToInt32(header, 4);
                this.lastModified = global::GZipConstants.UnixEpoch.AddSeconds(timeStamp);
                totalBytesRead += bytesRead;
                // Flag bit 4 marks an extra field: a two-byte little-endian length followed by
                // that many bytes, which are read and discarded. Example: length bytes 0x10 0x01
                // give 16 + 1 * 256 = 272. Bits 8 and 16 introduce zero-terminated name and
                // comment strings.
                if ((header[3] & 4) == 4)
                {
                    bytesRead = this.innerStream.Read(header, 0, 2);
                    totalBytesRead += bytesRead;
                    short extraLength = (short) (header[0] + header[1] * 256);
                    byte[] extra = new byte[(int) extraLength];
                    bytesRead = this.innerStream.Read(extra, 0, extra.Length);
                    if (bytesRead != extraLength)
                        throw new ZlibException(
                            global::ProtectedStrings.Get("AaYQZ97mb6IImJSlaSUJhH/FHoH3NZ4A1//y9yhR0TuNZKxpRSi5txbXASftUdt5/Id6vvwmVminlOTZ/8RzyQ=="));
                    totalBytesRead += bytesRead;
                }
                if ((header[3] & 8) == 8)
                    this.fileName = this.ReadZeroTerminatedString();
                if ((header[3] & 16) == 16)
                    this.comment = this.ReadZeroTerminatedString();
                if ((header[3] & 2) == 2)
                    bytesRead = Read(this.singleByteBuffer, 0, 1);
                // The count covers the fixed header and the extra field, and Read only tests it
                // against zero.
                return totalBytesRead;
            }
        }
        /// <summary>
        /// The first call locks reader mode, requires a readable inner stream and, for GZip,
        /// consumes the header before any data. The argument checks come after this setup, so even
        /// a first call with count 0 reads the header.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (this.streamMode == ZlibBaseStream.StreamMode.Undefined)
            {
                if (!this.innerStream.CanRead)
                    throw new ZlibException(
                        global::ProtectedStrings.Get("R+UvMxX25gxS0fI/uk88/W2q9COU9qsZu2lnneSbh0oABRPvA0auSkb3N3YPw7FG"));
                this.streamMode = ZlibBaseStream.StreamMode.Reader;
                this.Codec.AvailableBytesIn = 0;
                if (this.flavor == ZlibStreamFlavor.GZip)
                {
                    this.gzipHeaderByteCount = this.ReadGzipHeader();
                    if (this.gzipHeaderByteCount == 0)
                        return 0;
                }
            }
            if (this.streamMode != ZlibBaseStream.StreamMode.Reader)
                throw new ZlibException(
                    global::ProtectedStrings.Get("mFhnf44BZhQ2gMXlJUeCivcaoPkywdlZ4QGbqBLfWO4="));
            if (count == 0)
                return 0;
            // A compressing reader that has already reached the end of its input returns 0 at
            // once.
            if (this.noMoreInput && this.WantCompress)
                return 0;
            if (buffer == null)
                throw new System.ArgumentNullException(
                    global::ProtectedStrings.Get("6i5anXWlDSAtW9ulQ9x7Cw=="));
            if (count < 0)
                throw new System.ArgumentOutOfRangeException(global::ProtectedStrings.Get("AaNPUgdTUK9MtvFAl0mifw=="));
            if (offset < buffer.GetLowerBound(0))
                throw new System.ArgumentOutOfRangeException(
                    global::ProtectedStrings.Get("ut5wo9MHYHvqMAp0tkTTOw=="));
            if (offset + count > buffer.GetLength(0))
                throw new System.ArgumentOutOfRangeException(global::ProtectedStrings.Get("AaNPUgdTUK9MtvFAl0mifw=="));
            // The caller's buffer is the codec's output area, and the working buffer is its input
            // area, refilled from the inner stream whenever the codec has used it up.
            int rc = 0;
            this.codec.OutputBuffer = buffer;
            this.codec.NextOut = offset;
            this.codec.AvailableBytesOut = count;
            this.codec.InputBuffer = this.WorkingBuffer;
            // Loops until the input is exhausted, the codec returns anything other than 0, or the
            // caller's range is full. End of input is remembered in noMoreInput so the inner
            // stream is not read again, and a result of -5 after the input ran out ends the read
            // with 0.
            do
            {
                if (this.codec.AvailableBytesIn == 0 && !this.noMoreInput)
                {
                    this.codec.NextIn = 0;
                    this.codec.AvailableBytesIn = this.innerStream.Read(this.workingBuffer, 0, this.workingBuffer.Length);
                    if (this.codec.AvailableBytesIn == 0)
                        this.noMoreInput = true;
                }
                rc = this.WantCompress ? this.codec.Deflate(this.flushMode) : this.codec.Inflate(this.flushMode);
                if (this.noMoreInput && rc == -5)
                    return 0;
                if (rc != 0 && rc != 1)
                    throw new ZlibException(
                        string.Format(global::ProtectedStrings.Get("LkZE6doQTFyu5HH2tg9eoSp9/btL3Hb6G8caEQbtwADr9gLVi0TgArBej6ANkXKP/wLBDlzinAp6yjNrH/qGNg=="), this.WantCompress ? global::ProtectedStrings.Get("f7C8pho1HuvG7fSN/mAP1Q==") : global::ProtectedStrings.Get("Tr4IN0SylY91p6bgnQfQFw=="), rc, this.codec.Message));
            } while (!this.noMoreInput && rc == 0 && this.codec.AvailableBytesOut != 0);
            if (this.codec.AvailableBytesOut > 0)
            {
                if (rc == 0)
                    _ = this.codec.AvailableBytesIn;
                // When output room remains after the input ends, a compressing reader asks the
                // codec to finish so its last bytes land in the caller's buffer.
                if (this.noMoreInput && this.WantCompress)
                {
                    rc = this.codec.Deflate(global::ZlibFlushType.Finish);
                    if (rc != 0 && rc != 1)
                        throw new ZlibException(
                            string.Format(global::ProtectedStrings.Get("LkZE6doQTFyu5HH2tg9eoSp9/btL3Hb6G8caEQbtwAAnhij1c3Ti1fxjZPNFpkVmbefKVuzhBBEgHTgA/xRmKQ=="), rc, this.codec.Message));
                }
            }
            // Returns the number of bytes the codec placed in the caller's range, for example 3096
            // when count is 4096 and 1000 bytes of room remain. For GZip these bytes are added to
            // the CRC that Finish checks.
            rc = count - this.codec.AvailableBytesOut;
            if (this.crc != null)
                this.crc.Update(buffer, offset, rc);
            return rc;
        }
        public override bool CanRead
        {
            get
            {
                return this.innerStream.CanRead;
            }
        }
        public override bool CanSeek
        {
            get
            {
                return this.innerStream.CanSeek;
            }
        }
        public override bool CanWrite
        {
            get
            {
                return this.innerStream.CanWrite;
            }
        }
        public override long Length
        {
            get
            {
                return this.innerStream.Length;
            }
        }
        public override long Position
        {
            get
            {
                throw new System.NotSupportedException();
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }
        /// <summary>
        /// Encodes the text with TextEncodings.Default and disposes the compressor after the single
        /// write, which for a ZlibStream finishes the compressed data before this returns.
        /// </summary>
        public static void CompressString(string text, System.IO.Stream compressor)
        {
            byte[] data = TextEncodings.Default.GetBytes(text);
            using (compressor)
                compressor.Write(data, 0, data.Length);
        }
        public static void CompressBuffer(byte[] data, System.IO.Stream compressor)
        {
            using (compressor)
                compressor.Write(data, 0, data.Length);
        }
        /// <summary>
        /// Reads 1024-byte blocks until the decompressor returns 0, then decodes the collected
        /// bytes with TextEncodings.Default. StreamReader may still pick another encoding from a
        /// byte order mark.
        /// </summary>
        public static string UncompressString(byte[] compressed, System.IO.Stream decompressor)
        {
            byte[] buffer = new byte[1024];
            System.Text.Encoding encoding = TextEncodings.Default;
            using (System.IO.MemoryStream output = new System.IO.MemoryStream())
            {
                using (decompressor)
                {
                    int bytesRead;
                    while ((bytesRead = decompressor.Read(buffer, 0, buffer.Length)) != 0)
                        output.Write(buffer, 0, bytesRead);
                }
                output.Seek(0, System.IO.SeekOrigin.Begin);
                return new System.IO.StreamReader(output, encoding).ReadToEnd();
            }
        }
        /// <summary>
        /// Uses the same block loop as UncompressString but returns the raw bytes.
        /// </summary>
        public static byte[] UncompressBuffer(byte[] compressed, System.IO.Stream decompressor)
        {
            byte[] buffer = new byte[1024];
            using (System.IO.MemoryStream output = new System.IO.MemoryStream())
            {
                using (decompressor)
                {
                    int bytesRead;
                    while ((bytesRead = decompressor.Read(buffer, 0, buffer.Length)) != 0)
                        output.Write(buffer, 0, bytesRead);
                }
                return output.ToArray();
            }
        }
    }
}
