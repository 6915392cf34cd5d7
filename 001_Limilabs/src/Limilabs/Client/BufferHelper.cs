using System.IO;

namespace Limilabs.Client
{
    internal static class BufferHelper
    {
        /// <summary>
        /// All the bytes left in the stream, read to its end.
        /// </summary>
        public static byte[] ReadStreamFully(Stream stream)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            return buffer.ToArray();
        }
    }
}
