/*
 * Blocking reads from a Stream: a bounded loop that stops at end of stream underlies the
 * exact-length reads, which throw when fewer bytes arrive; the other helpers read one byte, drain
 * the rest or move a seekable stream.
 */
namespace Mail
{
    class StreamUtils
    {
        public static long ReadAtMost(byte[] buffer, System.IO.Stream stream, long count)
        {
            int total = 0;
            // Stream.Read may return fewer bytes than asked, so it is called again until count is
            // reached, and a read of 0 means end of stream; with count 10 and reads of 6 then 0,
            // the result is 6.
            while (total < count)
            {
                int read;
                try
                {
                    // A read failure is rethrown with count and the bytes read so far, keeping the
                    // original as the inner exception.
                    read = stream.Read(buffer, total, (int)(count - total));
                }
                catch (System.Exception e)
                {
                    throw new System.Exception($"{Strings.Decode("")}{count}{Strings.Decode("")}{total}{Strings.Decode("")}", e);
                }
                total += read;
                if (read == 0) return total;
            }
            return total;
        }
        public static void ReadExactly(byte[] buffer, System.IO.Stream stream, long count)
        {
            long total = StreamUtils.ReadAtMost(buffer, stream, count);
            // Callers get either a full buffer or an exception.
            if (total != count) throw new System.Exception($"{Strings.Decode("")}{count}{Strings.Decode("")}{total}{Strings.Decode("")}");
        }
        public static byte[] ReadBytes(System.IO.Stream stream, long count)
        {
            var buffer = new byte[count];
            StreamUtils.ReadExactly(buffer, stream, count);
            return buffer;
        }
        public static byte ReadByteOrThrow(System.IO.Stream stream)
        {
            int value;
            try
            {
                value = stream.ReadByte();
            }
            catch (System.Exception e)
            {
                throw new System.Exception(Strings.Decode(""), e);
            }
            // ReadByte gives -1 at end of stream, which throws instead of being cast to 255.
            if (value == -1) throw new System.Exception(Strings.Decode(""));
            return (byte)value;
        }
        public static byte[] ReadToEnd(System.IO.Stream stream)
        {
            var buffer = new byte[16384];
            using var output = new System.IO.MemoryStream();
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0) output.Write(buffer, 0, read);
            return output.ToArray();
        }
        public static void TryRewind(System.IO.Stream stream, long position)
        {
            if (!stream.CanSeek) return;
            try
            {
                stream.Position = position;
            }
            catch { /* Best effort rewind. Not all seekables stream support rewind. */ }
        }
    }
}
