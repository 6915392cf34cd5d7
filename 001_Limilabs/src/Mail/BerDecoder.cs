/*
 * Reads consecutive BER elements from a stream. ReadObject skips zero bytes, builds a node from
 * the identifier byte and lets it read its own length and content. ReadAll repeats this until
 * Position reaches Length.
 */
using System.Collections.Generic;
using System.IO;
using Mail.IO;

namespace Mail
{
[___0__(96)]
internal class BerDecoder {
	#region 변수 
	private readonly Stream stream;

	#endregion
	#region 함수 

	public BerDecoder(Stream input) {
		stream = input;
	}

	public BerBase ReadObject() {
		var reader = new BigEndianReader(stream);
		byte b;

		do {
			b = reader.ReadByte();
		} while (b == 0);
		var asnBase = new BerFactory().Create(b);

		asnBase.Read(reader);

		return asnBase;
	}
	internal List<BerBase> ReadAll() {
		var list = new List<BerBase>();

		while (HasMore()) {
			list.Add(this.ReadObject());
		}
		return list;
	}

	private bool HasMore() {
		return stream.Position < stream.Length;
	}

		#endregion

}
}
