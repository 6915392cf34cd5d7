using System.IO;

namespace Limilabs.Mail
{
    /// <summary>
    /// Reads a whole stream and puts it back where it was.
    /// </summary>
    internal static class StreamExtensions
    {
        /// <summary>
        /// All the stream's bytes: from its start when it can seek, else from where it is.
        /// </summary>
        public static byte[] ToByteArray(this Stream stream)
        {
            if (stream.CanSeek)
                stream.Position = 0;

            using (var result = new MemoryStream())
            {
                stream.CopyTo(result);
                return result.ToArray();
            }
        }

        /// <summary>
        /// Moves the stream to <paramref name="position"/> when it can seek.
        /// </summary>
        public static void SafePosition(this Stream stream, long position)
        {
            if (stream.CanSeek)
                stream.Position = position;
        }
    }
}
