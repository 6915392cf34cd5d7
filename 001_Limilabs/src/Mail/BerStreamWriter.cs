using System.IO;

namespace Mail
{
/// <summary>
/// Writes the octets of BER/DER encodings to a stream; 16-bit values in network order.
/// </summary>
internal class BerStreamWriter {
	private readonly Stream stream;

	public BerStreamWriter(Stream output) {
		stream = output;
	}

	public void WriteByte(byte value) {
		stream.WriteByte(value);
	}

	public void WriteBytes(byte[] data) {
		stream.Write(data, 0, data.Length);
	}

	public void WriteShort(short value) {
		WriteByte((byte)(value >> 8));
		WriteByte((byte)value);
	}
}
}
