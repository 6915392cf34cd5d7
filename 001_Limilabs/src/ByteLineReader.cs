using System.IO;

/// <summary>
/// Reads a stream line by line as bytes: ReadLine gives the next line without its line end (CRLF or
/// LF), or null once the stream is read.
/// </summary>
internal class ByteLineReader
{
    readonly Stream _stream;

    public ByteLineReader(Stream stream)
    {
        _stream = stream;
    }

    public byte[] ReadLine()
    {
        var line = new MemoryStream();
        int b;
        while ((b = _stream.ReadByte()) != -1)
        {
            if (b == '\n')
                return WithoutCr(line.ToArray());

            line.WriteByte((byte)b);
        }

        return line.Length == 0 ? null : WithoutCr(line.ToArray());
    }

    static byte[] WithoutCr(byte[] line)
    {
        if (line.Length == 0 || line[line.Length - 1] != '\r')
            return line;

        byte[] result = new byte[line.Length - 1];
        System.Array.Copy(line, result, result.Length);
        return result;
    }
}
