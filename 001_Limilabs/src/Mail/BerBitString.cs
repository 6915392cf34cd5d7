/*
 * Reads and writes a bit string whose content starts with an unused-bits byte, kept in UnusedBits
 * apart from RawData.
 */
using Mail.IO;
namespace Mail
{
[___0__(93)]
internal class BerBitString : BerStructured {
		#region 변수 
		private byte unusedBits;

		public byte UnusedBits {
			get {
				return unusedBits;
			}
			set {
				unusedBits = value;
			}
		}

		#endregion
		#region 변수 
		public BerBitString() : base(BerTag.BitString, false) {
		}

		#endregion
		#region 함수 
		public override void Read(BigEndianReader reader) {
			var length = BerBase.ReadLength(reader);
			if (length < 1) {
				throw new BerException(StringTable.Get(""));
			}
			UnusedBits = reader.ReadByte();
			// Assigning RawData also runs the non-strict child parse, so content that is not
			// nested BER is kept without error.
			RawData = reader.ReadBytes(length - 1);
		}

		public override void Write(BerStreamWriter writer) {
			BerBase.WriteLength(writer, RawData.Length + 1);
			writer.WriteByte(UnusedBits);
			writer.WriteBytes(RawData);
		}

		#endregion
}
}
