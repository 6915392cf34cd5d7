/*
 * Reads DNS character strings, each a length byte followed by that many bytes.
 */
using System.IO;
using System.Text;
using Mail.IO;

namespace Limilabs.Mail.Dns;

internal class DnsTextParser
{
    public string Parse(Stream stream, int length)
    {
        BigEndianReader reader = new BigEndianReader(stream);
        StringBuilder sb = new StringBuilder();
        do
        {
            int count = reader.ReadByte();
            sb.Append(reader.ReadString(count, Encodings.Default));
            // Each string uses its length plus one length byte, so data length 12 holding "hello"
            // and "world" goes 12, 6, 0 and returns "helloworld". At least one string is read even
            // when length starts at 0.
            length -= count + 1;
        } while (length > 0);
        return sb.ToString();
    }

    public string Parse(Stream stream)
    {
        BigEndianReader reader = new BigEndianReader(stream);
        int count = reader.ReadByte();
        return reader.ReadString(count, Encodings.Default);
    }
}
