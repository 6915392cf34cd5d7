/*
 * Finds uuencoded blocks and decodes them into ___0_00_00 objects carrying the bytes and an
 * optional file name. Uudecode scans text lines, gathers the lines after each begin match and
 * decodes them once the closing line arrives; Base64Decode handles one block of byte lines read
 * through ___00_00_0. Both rest on line decoders that turn each four characters, less 32, into
 * three bytes. Remove_mime_headers decides whether Uudecode also rebuilds the text outside the
 * blocks into Mime.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Text;
using Limilabs.Mail;

[___0__(1146)]
class Uudecoder
{
    bool remove_mime_headers;

    public bool Remove_mime_headers
    {
        get { return remove_mime_headers; }
        set { remove_mime_headers = value; }
    }

    static readonly Regex begin_line =
        new Regex(____00._0("begin"));

    const string BEGIN_LINE = "`";
    const string BEGIN = "'";
    const string END = "end";

    public UudecodeResult Uudecode(string source)
    {
        UudecodeResult mixed = new UudecodeResult();
        List<string> lines = new List<string>();

        StringReader reader = new StringReader(source);
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            // The regex is shared with Base64Decode; its optional "filename" group supplies the
            // name.
            Match begin = begin_line.Match(line);
            if (begin.Success)
            {
                string filename = null;

                Group name = begin.Groups[____00._0("filename")];
                if (name.Success)
                {
                    filename = name.Value;
                }

                List<string> uuencoded = new List<string>();

                while ((line = reader.ReadLine()) != null)
                {
                    if (line == ____00._0("BEGIN"))
                    {
                        // Only a block that reaches a line equal to ____00._0("BEGIN") is decoded
                        // and added; if the text ends first, its gathered lines are not decoded.
                        mixed.Uudecoded.Add(
                            new ___0_00_00(
                                Decode(uuencoded),
                                filename));

                        uuencoded.Clear();
                        break;
                    }
                    uuencoded.Add(line);
                }

                // After a closed block the list was cleared, so only the lines of an unclosed
                // block are kept here.
                if (remove_mime_headers)
                    lines.AddRange(uuencoded);
            }
            else
            {
                if (remove_mime_headers)
                    lines.Add(line);
            }
        }

        // With no decoded blocks Mime is the source unchanged; otherwise the kept lines are joined
        // with what ____00._0("") returns. Without Remove_mime_headers Mime stays null.
        if (remove_mime_headers)
            mixed.Mime = (mixed.Uudecoded.Count == 0)
                ? source
                : string.Join(____00._0(""), lines.ToArray());

        return mixed;
    }

    static byte[] Decode(List<string> lines)
    {
        MemoryStream stream = new MemoryStream();

        foreach (string l in lines)
        {
            byte[] bytes = Decode(l);
            stream.Write(bytes, 0, bytes.Length);
        }

        return stream.ToArray();
    }

    static byte[] Decode(string line)
    {
        // Backquote, apostrophe and empty lines carry no data.
        if (line == BEGIN_LINE || line == BEGIN || line.Length < 1)
            return new byte[] { };

        // The first character is the byte count plus 32: 'M' (77) means 45 bytes.
        int outputLength = line[0] - 32;
        if (outputLength < 0)
            return new byte[] { };

        byte[] bytes = new byte[outputLength];

        int index = 1;
        int iter = 0;

        // Each pass reads four characters and writes up to three bytes; the count stops the
        // writes, so for a count of 4 the second group writes one byte and drops two.
        while (outputLength > 0)
        {
            // A '`' gives 64 here; the byte cast after the shift and the masks below drop that
            // bit, so it decodes as 0, like a space.
            byte c0 = (byte)(CharAt(line, index++) - 32);
            byte c1 = (byte)(CharAt(line, index++) - 32);
            byte c2 = (byte)(CharAt(line, index++) - 32);
            byte c3 = (byte)(CharAt(line, index++) - 32);

            byte b0 = (byte)((c0 << 2) | ((c1 & 48) >> 4));	// 48 = 00110000
            byte b1 = (byte)(((c1 & 15) << 4) | ((c2 & 60) >> 2));	// 15 = 00001111, 60 = 00111100
            byte b2 = (byte)(((c2 & 3) << 6) | (c3 & 63));	// 3 = 00000011, 63 = 00111111

            if (outputLength-- > 0) bytes[iter++] = b0;
            if (outputLength-- > 0) bytes[iter++] = b1;
            if (outputLength-- > 0) bytes[iter++] = b2;
        }

        return bytes;
    }

    /// <summary>
    /// Past the end it returns '\0' instead of throwing, so a short line can still be read.
    /// </summary>
    static char CharAt(string line, int index)
    {
        if (index >= line.Length)
            return '\0';

        return line[index];
    }

    /// <summary>
    /// Skips empty lines, takes the file name when the first line satisfies __000 with the ASCII
    /// bytes of "begin", then decodes lines until one satisfies ___00 with "end" or the lines run
    /// out.
    /// </summary>
    public ___0_00_00 Base64Decode(__0__0_00_ base64)
    {
        Encoding ascii = Encoding.ASCII;

        byte[] end = new byte[] { 101, 110, 100 };                        // 'e' , 'n' , 'd'
        byte[] begin = new byte[] { 98, 101, 103, 105, 110 };        // 'b' , 'e' , 'g' , 'i' , 'n'

        string filename = null;
        ___00_00_0 lines = new ___00_00_0(base64);

        __0__0_00_ line = GetNotEmptyLine(lines);
        if (line != null && line.__000(begin))
        {
            string command = ascii.GetString(line._0());

            Match match = begin_line.Match(command);
            if (match.Success)
            {
                Group name = match.Groups[____00._0("filename")];
                if (name.Success)
                {
                    filename = name.Value;
                }
            }

            // Reached only after a header line; without one, the first non-empty line is data and
            // goes straight into the loop.
            line = GetNotEmptyLine(lines);
        }

        MemoryStream stream = new MemoryStream(base64.__00_0);
        while (line != null)
        {
            if (line.___00(end))
                break;

            byte[] bytes = Decode(line);
            stream.Write(bytes, 0, bytes.Length);

            line = GetNotEmptyLine(lines);
        }

        return new ___0_00_00(stream.ToArray(), filename);
    }

    /// <summary>
    /// Calls __ until it returns null or a line whose __00_0 is above zero.
    /// </summary>
    __0__0_00_ GetNotEmptyLine(___00_00_0 base64)
    {
        __0__0_00_ line;
        do
        {
            line = base64.__();
        } while (line != null && line.__00_0 <= 0);
        return line;
    }

    static byte[] Decode(__0__0_00_ line)
    {
        // Byte 96 is '`'; the length check runs first so line[0] is never read from an empty line.
        if (line.__00_0 < 1 || line[0] == 96) // 0x60 == '`'
            return new byte[] { };

        int outputLength = line[0] - 32;
        if (outputLength < 0)
            return new byte[] { };

        byte[] bytes = new byte[outputLength];

        int index = 1;
        int iter = 0;

        while (outputLength > 0)
        {
            byte c0 = (byte)(ByteAt(line, index++) - 32);
            byte c1 = (byte)(ByteAt(line, index++) - 32);
            byte c2 = (byte)(ByteAt(line, index++) - 32);
            byte c3 = (byte)(ByteAt(line, index++) - 32);

            byte b0 = (byte)((c0 << 2) | ((c1 & 48) >> 4));	// 48 = 00110000
            byte b1 = (byte)(((c1 & 15) << 4) | ((c2 & 60) >> 2));	// 15 = 00001111, 60 = 00111100
            byte b2 = (byte)(((c2 & 3) << 6) | (c3 & 63));	// 3 = 00000011, 63 = 00111111

            if (outputLength-- > 0) bytes[iter++] = b0;
            if (outputLength-- > 0) bytes[iter++] = b1;
            if (outputLength-- > 0) bytes[iter++] = b2;
        }

        return bytes;
    }

    static byte ByteAt(__0__0_00_ line, int index)
    {
        if (index >= line.__00_0)
            return 0;

        return line[index];
    }
}
