/*
 * Reads integer content as sign-extended Int32, Int16 or byte values.
 */
using System;

namespace Mail
{
[___0__(89)]
internal class BerInteger : BerBase {
		#region 변수 
		public BerInteger() : base(BerTag.Integer) {
		}

		#endregion
		#region 함수 
		public int ToInt32() {
			return BitConverter.ToInt32(GetBytes(4), 0);
		}

		public short ToInt16() {
			return BitConverter.ToInt16(GetBytes(2), 0);
		}

		public byte ToByte() {
			return GetBytes(1)[0];
		}

		private byte[] GetBytes(int length) {
			var array = new byte[length];

			// Right-aligns the last length bytes over a 0xFF fill when the first content byte is
			// at least 0x80, then reverses them to low byte first. For example, FF 38 becomes FF
			// FF FF 38, which reads as -200.
			var count = Math.Min(array.Length, RawData.Length);
			if (count > 0 && RawData[0] >= 0x80)
				for (var i = 0; i < array.Length; i++)
					array[i] = 0xFF;
			Array.Copy(RawData, RawData.Length - count, array, array.Length - count, count);

			Array.Reverse(array);

			return array;
		}
		#endregion
}
}
