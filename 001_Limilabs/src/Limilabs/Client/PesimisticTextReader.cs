using System.IO;

namespace Limilabs.Client
{
    /// <summary>
    /// Reads server lines and treats the end of the stream as an error, so a dropped connection
    /// never reads as an empty reply.
    /// </summary>
    internal class PesimisticTextReader
    {
        private readonly TextReader _reader;

        public PesimisticTextReader(TextReader reader)
        {
            _reader = reader;
        }

        public string ReadLine()
        {
            string line = _reader.ReadLine();
            if (line == null)
                throw new ServerException(Messages.ConnectionClosed);
            Log.Write("S: " + line);
            return line;
        }
    }
}
