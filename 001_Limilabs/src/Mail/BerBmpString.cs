/*
 * Holds BMP string text, swapping each byte pair around Encodings.Unicode in both directions.
 * Write renders from Text, so editing Text changes output while RawData keeps the read bytes.
 */
using Limilabs.Mail;
namespace Mail
{
[___0__(67)]
internal class BerBmpString : BerBase {
		#region 변수 

		#endregion
		#region 변수 
		private string text;

		public string Text {
			get {
				return text;
			}
			set {
				text = value;
			}
		}

		public BerBmpString() : base(BerTag.BmpString) {
		}

		#endregion
		#region 함수 
		protected override void ParseRawData(byte[] data) {
			base.ParseRawData(data);

			Text = Encodings.Unicode.GetString(ByteUtils.SwapPairs(data));
		}

		protected override byte[] RenderRawData() {
			return ByteUtils.SwapPairs(Encodings.Unicode.GetBytes(Text));
		}
		#endregion
}
}
