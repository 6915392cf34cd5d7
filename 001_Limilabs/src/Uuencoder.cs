/*
 * Uuencodes a ___0_00_00's bytes, once as a string and once as a byte array, in the same layout: a
 * header line with the optional name from data._0, data lines of up to 45 bytes, then the closing
 * lines. Each data line starts with a count character and turns every three bytes into four
 * characters of six bits plus 32.
 */
using System.Text;
using System.IO;
using Limilabs.Mail;

[___0__(683)]
class Uuencoder
{
    private const string begin = "begin 644";
    private const string begin_line = "`" + "\r\n";
    private const string end = "end";

    public string Uuencode(___0_00_00 data)
    {
        StringBuilder sb = new StringBuilder();

        sb.Append(____00._0("begin 644"));
        if (data._0 != null)
        {
            sb.Append(____00._0(" "));
            sb.Append(data._0);
        }
        sb.Append(____00._0("\r\n"));

        MemoryStream memoryStream = new MemoryStream(data.__);
        byte[] bytes;
        int read;
        do
        {
            // A fresh zero-filled buffer each pass means bytes[i + 1] and bytes[i + 2] read past
            // read in the last group see zeros, not bytes left from the previous line.
            bytes = new byte[45];
            read = memoryStream.Read(bytes, 0, bytes.Length);
            // A zero read happens when the length is a multiple of 45; the loop repeats only after
            // a full 45-byte read.
            if (read == 0) break;

            // 45 bytes give 'M'; read is at least 1 here, so this character is never a space and
            // skips Escape.
            sb.Append((char)(read + 32));
            for (int i = 0; i < read; i += 3)
            {
                byte b0 = bytes[i];
                byte b1 = bytes[i + 1];
                byte b2 = bytes[i + 2];

                // For "Cat" (0x43 0x61 0x74) the values are 16, 54, 5 and 52, giving "0V%T".
                char c0 = (char)((b0 >> 2) + 32);
                char c1 = (char)(((b0 & 3) << 4) + (b1 >> 4) + 32);
                char c2 = (char)(((b1 & 15) << 2) + (b2 >> 6) + 32);
                char c3 = (char)((b2 & 63) + 32);

                sb.Append(Escape(c0));
                sb.Append(Escape(c1));
                sb.Append(Escape(c2));
                sb.Append(Escape(c3));
            }

            sb.Append(____00._0("\r\n"));
        } while (read >= bytes.Length);

        sb.Append(____00._0("`"));
        sb.Append(____00._0("\r\n"));
        sb.Append(____00._0("end"));

        return sb.ToString();
    }

    static readonly byte[] begin_line_bytes = ___000000_.___.GetBytes(____00._0("begin 644"));
    static readonly byte[] begin_bytes = ___000000_.___.GetBytes(____00._0("`" + "\r\n"));
    static readonly byte[] end_bytes = ___000000_.___.GetBytes(____00._0("end"));

    /// <summary>
    /// Same layout as Uuencode written as bytes: ____ gets byte arrays and _0 single bytes, with
    /// the header, closing lines and line breaks taken from the static arrays and CrLf.Bytes.
    /// </summary>
    public byte[] Uuencode_bytes(___0_00_00 data)
    {
        MemoryStream stream = new MemoryStream();
        ___00_0_00 stream_write = new ___00_0_00(stream);

        stream_write.____(begin_line_bytes);

        if (data._0 != null)
        {
            stream_write._0(32);
            stream_write.____(___000000_.___.GetBytes(data._0));
        }

        stream_write.____(CrLf.Bytes);

        MemoryStream memoryStream = new MemoryStream(data.__);
        byte[] bytes;
        int read;
        do
        {
            bytes = new byte[45];
            read = memoryStream.Read(bytes, 0, bytes.Length);
            if (read == 0) break;

            stream_write._0((byte)(read + 32));
            for (int i = 0; i < read; i += 3)
            {
                byte b0 = bytes[i];
                byte b1 = bytes[i + 1];
                byte b2 = bytes[i + 2];

                char c0 = (char)((b0 >> 2) + 32);
                char c1 = (char)(((b0 & 3) << 4) + (b1 >> 4) + 32);
                char c2 = (char)(((b1 & 15) << 2) + (b2 >> 6) + 32);
                char c3 = (char)((b2 & 63) + 32);

                stream_write._0((byte)Escape(c0));
                stream_write._0((byte)Escape(c1));
                stream_write._0((byte)Escape(c2));
                stream_write._0((byte)Escape(c3));
            }

            stream_write.____(CrLf.Bytes);
        } while (read >= bytes.Length);

        stream_write.____(begin_bytes);
        stream_write.____(end_bytes);

        return stream.ToArray();
    }

    /// <summary>
    /// A six-bit value of 0 would be a space; it is written as '`', which the decoders' masks read
    /// back as 0.
    /// </summary>
    static char Escape(char ch)
    {
        if (ch == ' ')
            return '`';

        return ch;
    }
}
