/*
 * Exposes a window of an inner stream that begins at the inner stream's position at construction
 * time and spans a given length. Position and Seek add the start to window offsets and throw when
 * the target falls outside start to start + length. Read clips counts at the window length, while
 * Write and Flush go straight to the inner stream. Both streams share the inner position, so reads
 * and writes through either one move the window position.
 */
using System;
using System.IO;
namespace OpenSmtpServer.Mail.Infra
{
    internal partial class OffsetStream : Stream
    {
        /// <summary>
        /// Uses the inner stream's whole length as the window length.
        /// </summary>
        public OffsetStream(Stream stream) : this(stream, stream.Length) { }
        /// <summary>
        /// The length is compared with the inner stream's total length, not with what remains after
        /// the current position. Example: an inner stream at position 100 with length 50 maps
        /// window positions 0 to 50 onto inner positions 100 to 150.
        /// </summary>
        public OffsetStream(Stream stream, long length)
        {
            Guard.IsTrue((length <= stream.Length),
                global::ProtectedStrings.Get("uoY7Fhvjjhq6y9pRjIp7K+Rbr3859S/Owa0xOvc89lq5EViRClV0fs6EQqGKSn7D"));
            this.innerStream = stream;
            this.start = stream.Position;
            this.length = length;
        }
        public override void Flush()
        {
            this.innerStream.Flush();
        }
        public override long Seek(long offset, SeekOrigin origin)
        {
            long target;
            switch (origin)
            {
                case SeekOrigin.Begin:
                    target = this.start + offset;
                    break;
                case SeekOrigin.Current:
                    target = this.start + Position + offset;
                    break;
                case SeekOrigin.End:
                    target = this.start + Length + offset;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(
                        global::ProtectedStrings.Get("FRk1PY8wcytOSZW+LtDdqSD9E8Xzc3rx78QGR1JP4MNAYHtzuO0vDypafaWDehuJ7WkHUHQp4uYa0FdbYAfK8A=="));
            }
            this.CheckPosition(target);
            return this.innerStream.Position = target;
        }
        /// <summary>
        /// Both ends are inclusive, so a position exactly at start + length is allowed. Example:
        /// start 100 with length 50 accepts 150 and rejects 99 and 151.
        /// </summary>
        private void CheckPosition(long position)
        {
            if (position < this.start)
                throw new Exception(
                    global::ProtectedStrings.Get("RqpPTc/KOYj1Auo8Ex3BTxrRXPxCb3Xnf2SV88JMvQv8P8GnUT8YKr08Daasj01K8EZ0nMymfb6BMxDbP+d/jw=="));
            if (position > this.start + this.length)
                throw new Exception(
                    global::ProtectedStrings.Get("x2zsyJxvYuhDMY50VT7YVPVX7HuT0mhDep1a5CiuZPc/Uyaz2AlzJ4iuE1F66RYmwYUxGmY/KPZBdTzl4rJLkg=="));
        }
        public override void SetLength(long value)
        {
            if (this.start + this.length > this.innerStream.Length)
                throw new Exception(
                    global::ProtectedStrings.Get("RqpPTc/KOYj1Auo8Ex3BTxrRXPxCb3Xnf2SV88JMvQv8P8GnUT8YKr08Daasj01K8EZ0nMymfb6BMxDbP+d/jw=="));
            // Only the window length changes; the inner stream's length is left as it is.
            this.length = value;
        }
        /// <summary>
        /// Clips the count to the window length minus Position. Example: Position 40, length 50 and
        /// count 20 read at most 10 bytes. A window already at its end returns 0 without touching
        /// the inner stream.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (count == 0)
                return 0;
            long end = this.length;
            if (Position + count > end)
                count = (int) (end - Position);
            if (count == 0)
                return 0;
            return this.innerStream.Read(buffer, offset, count);
        }
        public override void Write(byte[] buffer, int offset, int count)
        {
            this.innerStream.Write(buffer, offset, count);
        }
        public override bool CanRead
        {
            get { return this.innerStream.CanRead; }
        }
        public override bool CanSeek
        {
            get { return this.innerStream.CanSeek; }
        }
        public override bool CanWrite
        {
            get { return this.innerStream.CanWrite; }
        }
        public override long Length
        {
            get { return this.length; }
        }
        public override long Position
        {
            get
            {
                return this.innerStream.Position - this.start;
            }
            // The target is validated before the inner stream moves, so a rejected value leaves
            // the inner position unchanged.
            set
            {
                long target = value + this.start;
                this.CheckPosition(target);
                this.innerStream.Position = target;
            }
        }
    }
}
