/*
 * A zlib-flavor stream that hands every read and write to an internal ZlibBaseStream. It adds
 * checks for a disposed stream and exposes the flush mode, the working-buffer size and the codec's
 * byte totals. Whether it compresses or decompresses comes from the mode passed in, and the first
 * Read or Write then locks its direction. Seeking, Length and SetLength are not supported. The
 * static helpers compress whole byte arrays at BestCompression level and decompress them in
 * memory.
 */
using global::System;
using System.IO;
using System.IO.Compression;
namespace OpenSmtpServer.Mail.Infra
{
    internal partial class ZlibStream : System.IO.Stream
    {
        /// <summary>
        /// The shorter constructors default to ZlibCompressionLevel.Default and to closing the
        /// wrapped stream when this one is closed.
        /// </summary>
        public ZlibStream(System.IO.Stream stream, ZlibCompressionMode mode) : this(stream, mode, global::ZlibCompressionLevel.Default, false) { }
        public ZlibStream(System.IO.Stream stream, ZlibCompressionMode mode, ZlibCompressionLevel level) : this(stream, mode, level, false) { }
        public ZlibStream(System.IO.Stream stream, ZlibCompressionMode mode, bool leaveOpen) : this(stream, mode, global::ZlibCompressionLevel.Default, leaveOpen) { }
        public ZlibStream(System.IO.Stream stream, ZlibCompressionMode mode, ZlibCompressionLevel level, bool leaveOpen)
        {
            this.baseStream = new ZlibBaseStream(stream, mode, level, ZlibStreamFlavor.Zlib, leaveOpen);
        }
        /// <summary>
        /// May be changed between calls; the base stream passes the value to the codec in its Write
        /// and Read loops.
        /// </summary>
        public virtual ZlibFlushType FlushMode
        {
            get
            {
                return this.baseStream.flushMode;
            }
            set
            {
                if (this.disposed)
                    throw new ObjectDisposedException(
                        global::ProtectedStrings.Get("BQ4917d3rbqyDvNUEplVuw=="));
                this.baseStream.flushMode = value;
            }
        }
        /// <summary>
        /// Must be set before the first Read or Write, because the working buffer is allocated at
        /// this size then, and it must be at least 1024 bytes. Example: 512 throws, while 32768 is
        /// accepted if no buffer exists yet.
        /// </summary>
        public int BufferSize
        {
            get
            {
                return this.baseStream.bufferSize;
            }
            set
            {
                if (this.disposed)
                    throw new ObjectDisposedException(
                        global::ProtectedStrings.Get("BQ4917d3rbqyDvNUEplVuw=="));
                if (this.baseStream.workingBuffer != null)
                    throw new ZlibException(
                        global::ProtectedStrings.Get("qBNqTWhBXf6rVf4SEvfqKHpFyXwu1lLg2BPRGAayMWY="));
                if (value < 1024)
                    throw new ZlibException(
                        string.Format(global::ProtectedStrings.Get("cHWdhSYirehcMbSaQhUsgNj1sFZ06rRzg8b14n+S8LLvqsKyxyIyM7L5KJJw6M`9GmsYGFjR9jrfaMl98kbPO+Np3yg="), value, 1024));
                this.baseStream.bufferSize = value;
            }
        }
        /// <summary>
        /// The totals come straight from the codec that the base stream creates on first use.
        /// </summary>
        public virtual long TotalIn
        {
            get
            {
                return this.baseStream.codec.TotalBytesIn;
            }
        }
        public virtual long TotalOut
        {
            get
            {
                return this.baseStream.codec.TotalBytesOut;
            }
        }
        /// <summary>
        /// Closes the base stream, and so finishes the compressed data, only once and only when
        /// disposing; the finally block always runs the base Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!this.disposed)
                {
                    if (disposing && this.baseStream != null)
                        this.baseStream.Close();
                    this.disposed = true;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        public override bool CanRead
        {
            get
            {
                if (this.disposed)
                    throw new ObjectDisposedException(
                        global::ProtectedStrings.Get("BQ4917d3rbqyDvNUEplVuw=="));
                // Follows the wrapped stream's ability to read, whichever direction this stream is
                // locked to; CanWrite does the same for writing.
                return this.baseStream.innerStream.CanRead;
            }
        }
        public override bool CanSeek
        {
            get
            {
                return false;
            }
        }
        public override bool CanWrite
        {
            get
            {
                if (this.disposed)
                    throw new ObjectDisposedException(
                        global::ProtectedStrings.Get("BQ4917d3rbqyDvNUEplVuw=="));
                return this.baseStream.innerStream.CanWrite;
            }
        }
        public override void Flush()
        {
            if (this.disposed)
                throw new ObjectDisposedException(
                    global::ProtectedStrings.Get("BQ4917d3rbqyDvNUEplVuw=="));
            this.baseStream.Flush();
        }
        public override long Length
        {
            get
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Reports a codec total instead of an offset: bytes produced while writing and bytes
        /// consumed while reading, or 0 before the first use.
        /// </summary>
        public override long Position
        {
            get
            {
                if (this.baseStream.streamMode == ZlibBaseStream.StreamMode.Writer)
                    return this.baseStream.codec.TotalBytesOut;
                else if (this.baseStream.streamMode == ZlibBaseStream.StreamMode.Reader)
                    return this.baseStream.codec.TotalBytesIn;
                else
                    return 0;
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (this.disposed)
                throw new ObjectDisposedException(
                    global::ProtectedStrings.Get("BQ4917d3rbqyDvNUEplVuw=="));
            return this.baseStream.Read(buffer, offset, count);
        }
        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            throw new NotSupportedException();
        }
        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (this.disposed)
                throw new ObjectDisposedException(
                    global::ProtectedStrings.Get("BQ4917d3rbqyDvNUEplVuw=="));
            this.baseStream.Write(buffer, offset, count);
        }
        /// <summary>
        /// ZlibBaseStream.CompressString disposes the compressor before ToArray runs, so the result
        /// holds the finished stream. ToArray still works after that dispose has closed the
        /// MemoryStream.
        /// </summary>
        public static byte[] CompressString(string text)
        {
            using (System.IO.MemoryStream output = new System.IO.MemoryStream())
            {
                System.IO.Stream compressor = new ZlibStream(output, global::ZlibCompressionMode.Compress, global::ZlibCompressionLevel.BestCompression);
                ZlibBaseStream.CompressString(text, compressor);
                return output.ToArray();
            }
        }
        public static byte[] CompressBuffer(byte[] data)
        {
            using (System.IO.MemoryStream output = new System.IO.MemoryStream())
            {
                System.IO.Stream compressor = new ZlibStream(output, global::ZlibCompressionMode.Compress, global::ZlibCompressionLevel.BestCompression);
                ZlibBaseStream.CompressBuffer(data, compressor);
                return output.ToArray();
            }
        }
        /// <summary>
        /// Wraps the input in a MemoryStream and decompresses it with the zlib flavor. The helper
        /// decodes the text with TextEncodings.Default and disposes the decompressor.
        /// </summary>
        public static string UncompressString(byte[] compressed)
        {
            using (System.IO.MemoryStream input = new System.IO.MemoryStream(compressed))
            {
                System.IO.Stream decompressor = new ZlibStream(input, global::ZlibCompressionMode.Decompress);
                return ZlibBaseStream.UncompressString(compressed, decompressor);
            }
        }
        /// <summary>
        /// Works like UncompressString but returns the decompressed bytes.
        /// </summary>
        public static byte[] UncompressBuffer(byte[] compressed)
        {
            using (System.IO.MemoryStream input = new System.IO.MemoryStream(compressed))
            {
                System.IO.Stream decompressor = new ZlibStream(input, global::ZlibCompressionMode.Decompress);
                return ZlibBaseStream.UncompressBuffer(compressed, decompressor);
            }
        }
    }
}
