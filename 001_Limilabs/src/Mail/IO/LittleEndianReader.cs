/*
 * Reads little-endian integers, strings and byte runs from a stream or byte array, passing byte
 * access to StreamUtils; Position reports the underlying stream's offset.
 */
using System;
using System.IO;
using System.Text;

namespace Mail.IO;

class LittleEndianReader
{
    private readonly Stream _stream;

    public long Position => _stream.Position;

    public LittleEndianReader(Stream stream)
    {
        _stream = stream;
    }

    public LittleEndianReader(byte[] data)
    {
        _stream = new MemoryStream(data);
    }

    public ushort ReadUInt16()
    {
        return (ushort)ReadInt16();
    }

    public short ReadInt16()
    {
        // BitConverter decodes in the host's byte order, which matches little-endian data on
        // little-endian machines.
        return BitConverter.ToInt16(ReadBytes(2L), 0);
    }

    public int ReadInt32()
    {
        return BitConverter.ToInt32(ReadBytes(4L), 0);
    }

    public uint ReadUInt32()
    {
        return (uint)ReadInt32();
    }

    public long ReadInt64()
    {
        return BitConverter.ToInt64(ReadBytes(8L), 0);
    }

    public uint ReadInt64AsUInt32()
    {
        // Reads all eight bytes, advancing the stream by 8, and keeps only the low 32 bits.
        return (uint)ReadInt64();
    }

    public string ReadString(int length, Encoding encoding)
    {
        return encoding.GetString(ReadBytes(length));
    }

    public byte[] ReadBytes(long count)
    {
        return StreamUtils.ReadBytes(_stream, count);
    }

    public byte ReadByte()
    {
        return StreamUtils.ReadByteOrThrow(_stream);
    }
}
