using System;
using System.IO;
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
        return ___0000___.___(BitConverter.ToInt16(ReadBytes(2L), 0));
    }

    public int ReadInt32()
    {
        return ___0000___.__00(BitConverter.ToInt32(ReadBytes(4L), 0));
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
        return ___00__0__.__0(this.BaseStream, count);
    }

    public byte ReadByte()
    {
        return ___00__0__.___(this.BaseStream);
    }
}
