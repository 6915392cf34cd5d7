/*
 * Models one BER element: tag, class, constructed flag and content bytes. It reads or writes the
 * length and content that follow the identifier byte, while BerFactory and BerWriter handle that
 * byte. Subclasses decode through ParseRawData, which runs on Read and on each RawData set, and
 * encode through RenderRawData, which runs on Write.
 */
using System;
using System.IO;
using Mail.IO;

namespace Mail
{
[___0__(350)]
internal class BerBase {
	#region 변수 
	private readonly BerTag tag;

	private bool constructed;

	private BerTagClass tagClass;

	protected byte[] rawData;

	public BerTag Tag {
		get { return tag; }
	}

	public bool Constructed {
		get { return constructed; }
		set { constructed = value; }
	}

	public BerTagClass TagClass {
		get { return tagClass; }
		set { tagClass = value; }
	}

	public byte[] RawData {
		get { return rawData; }
		set {
			rawData = value;
			// Every assignment reparses, so a subclass's decoded value (text or children) follows
			// the new bytes.
			ParseRawData(value);
		}
	}

		#endregion
	#region 함수 

	public BerBase(BerTag berTag) {
		tag = berTag;
		TagClass = BerTagClass.Universal;
	}

	protected virtual void ParseRawData(byte[] data) {
		rawData = data;
	}

	protected virtual byte[] RenderRawData() {
		return RawData;
	}

	public virtual void Read(BigEndianReader reader) {
		var length = BerBase.ReadLength(reader);
		ParseRawData(reader.ReadBytes(length));
	}

	public virtual void Write(BerStreamWriter writer) {
		var data = RenderRawData();
		BerBase.WriteLength(writer, data.Length);
		writer.WriteBytes(data);
	}

	protected static int ReadLength(BigEndianReader reader) {
		return DecodeLength(reader.BaseStream);
	}

	public static int DecodeLength(Stream stream) {
		var reader = new BigEndianReader(stream);
		var first = reader.ReadByte();

		// Short form is the byte itself. Long form takes its low seven bits as a byte count, so 83
		// 01 00 00 gives 65536. 0x81 reads one byte, and 0x82 reads two bytes as unsigned.
		switch (first) {
		case 0x80: {
			// Indefinite length: scan up to the end-of-content marker.
			var start = stream.Position;
			long length;
			var previous = -1;
			while (true) {
				var current = stream.ReadByte();
				if (current == -1) {
					length = stream.Position - start;
					break;
				}
				if (previous == 0 && current == 0) {
					length = stream.Position - start - 2;
					break;
				}
				previous = current;
			}
			// The scan only measures. Rewinding lets Read fetch the content and leaves the 00 00
			// marker in the stream, where BerDecoder.ReadObject skips it as zero bytes. With no
			// marker, the length runs to the end of the stream.
			stream.Position = start;
			return (int)length;
		}
		case 0x81:
			return reader.ReadByte();
		case 0x82:
			return (ushort)reader.ReadInt16();
		default:
			if (first < 0x80)
				return first;
			var value = 0;
			for (var i = 0; i < (first & 0x7f); i++)
				value = (value << 8) | reader.ReadByte();
			return value;
		}
	}

	protected static void WriteLength(BerStreamWriter writer, int length) {
		if (length < 0x80) {
			writer.WriteByte((byte)length);
			return;
		}
		if (length <= 0xff) {
			writer.WriteByte(0x81);
			writer.WriteByte((byte)length);
			return;
		}
		if (length <= 0xffff) {
			writer.WriteByte(0x82);
			writer.WriteShort((short)length);
			return;
		}
		throw new Exception(StringTable.Get(""));
	}

		#endregion
}
}
