/*
 * Writes a node as its identifier byte, built from tag, class and the 0x20 constructed bit in the
 * way BerFactory splits it. The node's own length and content follow.
 */
using System.IO;

namespace Mail
{
[___0__(54)]
internal class BerWriter {
	#region 변수 
	private readonly BerStreamWriter writer;

	#endregion
	#region 함수 

	public BerWriter(MemoryStream stream) {
		writer = new BerStreamWriter(stream);
	}

	public void WriteObject(BerBase value) {
		var identifier = (byte)((byte)value.Tag | (byte)value.TagClass);
		if (value.Constructed) {
			identifier |= 0x20;
		}
		writer.WriteByte(identifier);
		value.Write(writer);
	}

		#endregion
}
}
