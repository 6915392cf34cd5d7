/*
 * Reads fixed-size integers, strings and byte runs from a stream or byte array, treating
 * multi-byte values as big-endian. Every typed read goes through ReadBytes, which throws
 * EndOfStreamException rather than return a short buffer.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Mail.IO;

class BigEndianReader
{
    internal readonly Stream BaseStream;

    public BigEndianReader(Stream stream)
    {
        this.BaseStream = stream;
    }

    public BigEndianReader(byte[] data)
    {
        BaseStream = new MemoryStream(data);
    }

    public ushort ReadUInt16()
    {
        return (ushort)ReadInt16();
    }
    public short ReadInt16()
    {
        // BitConverter decodes the two bytes in host order, and NetworkToHostOrder then swaps from
        // big-endian, so bytes 01 02 give 258.
        return IPAddress.NetworkToHostOrder(BitConverter.ToInt16(ReadBytes(2L), 0));
    }

    public int ReadInt32()
    {
        return IPAddress.NetworkToHostOrder(BitConverter.ToInt32(ReadBytes(4L), 0));
    }

    public uint ReadUInt32()
    {
        return (uint)ReadInt32();
    }

    public string ReadString(int length, Encoding encoding)
    {
        return encoding.GetString(ReadBytes(length));
    }

    public byte[] ReadBytes(long count)
    {
        // The checked cast throws OverflowException for counts above int.MaxValue.
        byte[] bytes = new BinaryReader(this.BaseStream).ReadBytes(checked((int)count));
        if (bytes.Length != count)
            throw new EndOfStreamException();
        return bytes;
    }

    public byte ReadByte()
    {
        int value = this.BaseStream.ReadByte();
        if (value == -1)
            throw new EndOfStreamException();
        return (byte)value;
    }
}
