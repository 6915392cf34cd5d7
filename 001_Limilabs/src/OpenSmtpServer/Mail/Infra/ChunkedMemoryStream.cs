/*
 * Presents a list of fixed-size MemoryChunk buffers as one seekable, readable and writable stream.
 * A logical position and length are kept apart from the chunks. EnsureLength grows the chunk list
 * whenever the length rises, taking chunks from a free queue before creating new ones tied to the
 * backing stream. Read and Write turn the position into a chunk index and an offset inside that
 * chunk. They then copy a partial head, whole middle chunks and a tail, and advance the position;
 * writes also flag every chunk they touch as dirty.
 */
using System;
using System.Collections.Generic;
using System.IO;
namespace OpenSmtpServer.Mail.Infra
{
    internal partial class ChunkedMemoryStream : System.IO.Stream
    {
        /// <summary>
        /// Returns the caller's own list, which the constructor stores without copying, so chunks
        /// added by EnsureLength are visible to whoever supplied it.
        /// </summary>
        public System.Collections.Generic.List<MemoryChunk> Chunks
        {
            get
            {
                return this.chunks;
            }
        }
        public override bool CanRead
        {
            get
            {
                return true;
            }
        }
        public override bool CanSeek
        {
            get
            {
                return true;
            }
        }
        public override bool CanWrite
        {
            get
            {
                return true;
            }
        }
        public override long Length
        {
            get
            {
                return this.length;
            }
        }
        public override long Position
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
                // Setting the position past the end raises the length and allocates chunks at
                // once, not only when bytes are written.
                if (this.position > this.length)
                    this.EnsureLength(this.position);
            }
        }
        /// <summary>
        /// Starts with length 0 and a fresh, empty free-chunk queue.
        /// </summary>
        public ChunkedMemoryStream(System.Collections.Generic.List<MemoryChunk> chunks, int chunkSize, System.IO.Stream backingStream)
            : this(chunks, chunkSize, 0, new System.Collections.Generic.Queue<MemoryChunk>(), backingStream) {}
        /// <summary>
        /// Keeps the given chunks and makes sure enough of them exist to hold length bytes.
        /// </summary>
        public ChunkedMemoryStream(System.Collections.Generic.List<MemoryChunk> chunks, int chunkSize,
        long length, System.IO.Stream backingStream)
            : this(chunks, chunkSize, length, new System.Collections.Generic.Queue<MemoryChunk>(), backingStream){}
        /// <summary>
        /// Main constructor. freeChunks supplies recycled chunks that EnsureLength uses before
        /// allocating new ones, and chunkSize must be positive because every offset calculation
        /// divides by it.
        /// </summary>
        public ChunkedMemoryStream(System.Collections.Generic.List<MemoryChunk> chunks, int chunkSize,
        long length, System.Collections.Generic.Queue<MemoryChunk> freeChunks,
        System.IO.Stream backingStream)
        {
            this.freeChunks = new
                System.Collections.Generic.Queue<MemoryChunk>();
            Guard.NotNull(chunks,
                global::ProtectedStrings.Get("bTqjD+s1WSIbPnPKFKPT/w=="));
            Guard.NotNull(chunks,
                global::ProtectedStrings.Get("bTqjD+s1WSIbPnPKFKPT/w=="));
            Guard.IsTrue((chunkSize > 0), global::ProtectedStrings.Get("xTzgsB7AA9AEM70FStYCUQ=="));
            this.chunks = chunks;
            this.chunkSize = chunkSize;
            this.backingStream = backingStream;
            this.freeChunks = freeChunks;
            // Existing chunks are kept even if they hold more than length bytes, because
            // EnsureLength only ever adds chunks.
            this.EnsureLength(length);
        }
        /// <summary>
        /// Does nothing, because the data already sits in the chunks.
        /// </summary>
        public override void Flush()
        {
        }
        /// <summary>
        /// Shrinking only lowers the logical length; the chunks stay in the list.
        /// </summary>
        public override void SetLength(long value)
        {
            this.EnsureLength(value);
        }
        /// <summary>
        /// Sets the length, then adds just enough chunks to cover it. Example: chunkSize 4096 with
        /// 2 chunks and value 10000 gives 10000 - 8192 = 1808 bytes uncovered, so ceil(1808 / 4096)
        /// = 1 chunk is added. The multiplication is done in long so large chunk counts do not
        /// overflow int.
        /// </summary>
        private void EnsureLength(long value)
        {
            this.length = value;
            long missing = value - (long) this.Chunks.Count * (long)
                this.chunkSize;
            if (missing > 0)
            {
                int chunksToAdd = (int) System.Math.Ceiling(missing / (double)
                    this.chunkSize);
                // A recycled chunk from freeChunks is preferred, and a new MemoryChunk is built
                // only when the queue is empty.
                for (int remaining = chunksToAdd; remaining > 0; remaining--)
                    if (this.freeChunks.Count == 0)
                        this.Chunks.Add(new MemoryChunk(this.backingStream, this.chunkSize));
                    else
                        this.Chunks.Add(this.freeChunks.Dequeue());
            }
        }
        /// <summary>
        /// An unknown origin leaves the position unchanged. Seeking past the end grows the stream
        /// exactly as setting Position does.
        /// </summary>
        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            switch (origin)
            {
                case System.IO.SeekOrigin.Begin:
                    this.position = offset;
                    break;
                case System.IO.SeekOrigin.Current:
                    this.position += offset;
                    break;
                case System.IO.SeekOrigin.End:
                    this.position = Length + offset;
                    break;
                default:
                    break;
            }
            if (this.position > this.length)
                this.EnsureLength(this.position);
            return this.position;
        }
        /// <summary>
        /// Clips the request to the bytes between position and length, then copies the head from
        /// the chunk holding the position, whole chunks, and a tail from the start of the next
        /// chunk. Nothing is read while the list holds no chunks.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int totalRead = 0;
            count = (int) System.Math.Min(count, this.length - this.position);
            if (this.Chunks.Count > 0)
            {
                int toCopy = System.Math.Min(this.Chunks[0].Size - (int)
                    this.position % this.chunkSize, count);
                int chunkIndex = (int) (this.position / this.chunkSize);
                if (chunkIndex < this.Chunks.Count)
                    System.Array.Copy(this.Chunks[chunkIndex].Data, (int)
                        (this.position % this.chunkSize), buffer, offset, toCopy);
                totalRead += toCopy;
                chunkIndex++;
                // Whole-chunk copies continue only while more than one chunk's worth remains,
                // which leaves the remainder for the tail copy.
                while (totalRead < count - this.chunkSize)
                {
                    toCopy = this.chunkSize;
                    System.Array.Copy(this.Chunks[chunkIndex].Data, 0, buffer, offset + totalRead, toCopy);
                    totalRead += toCopy;
                    chunkIndex++;
                }
                toCopy = count - totalRead;
                if (toCopy != 0)
                {
                    System.Array.Copy(this.Chunks[chunkIndex].Data, 0, buffer, offset + totalRead, toCopy);
                    totalRead += toCopy;
                }
                this.position += totalRead;
            }
            return totalRead;
        }
        /// <summary>
        /// Grows the stream first so that every chunk the write reaches exists. Example with
        /// chunkSize 4096, position 0 and count 10000: the head fills chunk 0 with 4096 bytes. The
        /// loop copies chunk 1 because 4096 &lt; 5904 and stops at 8192, and the tail puts 1808
        /// bytes into chunk 2.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            int totalWritten = 0;
            if (this.position + count > this.length)
                this.EnsureLength(this.position + count);
            int chunkIndex = (int) this.position / this.chunkSize;
            int chunkOffset = (int) this.position % this.chunkSize;
            int toCopy = (int) System.Math.Min(this.chunkSize - this.position %
                this.chunkSize, count);
            if (chunkIndex < this.Chunks.Count)
            {
                System.Array.Copy(buffer, offset, this.Chunks[chunkIndex].Data, chunkOffset, toCopy);
                this.Chunks[chunkIndex].IsDirty = true;
            }
            totalWritten += toCopy;
            offset += toCopy;
            chunkIndex++;
            while (totalWritten < count - this.chunkSize)
            {
                toCopy = this.chunkSize;
                System.Array.Copy(buffer, offset, this.Chunks[chunkIndex].Data, 0, toCopy);
                this.Chunks[chunkIndex].IsDirty = true;
                totalWritten += toCopy;
                offset += toCopy;
                chunkIndex++;
            }
            toCopy = count - totalWritten;
            if (toCopy > 0)
            {
                System.Array.Copy(buffer, offset, this.Chunks[chunkIndex].Data, 0, toCopy);
                this.Chunks[chunkIndex].IsDirty = true;
                offset += toCopy;
                totalWritten += toCopy;
            }
            // Advances by the full count, which equals the bytes copied in the head, middle and
            // tail.
            this.position += count;
        }
    }
}
