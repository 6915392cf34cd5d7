/*
 * Holds numeric string text decoded and encoded with Encodings.Ascii. Write renders from Text,
 * while RawData keeps the bytes last read or assigned.
 */
using Limilabs.Mail;
namespace Mail
{
[___0__(57)]
internal class BerNumericString : BerBase {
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

		public BerNumericString() : base(BerTag.NumericString) {
		}

		#endregion
		#region 함수 
		protected override void ParseRawData(byte[] data) {
			base.ParseRawData(data);

			Text = Encodings.Ascii.GetString(data);
		}

		protected override byte[] RenderRawData() {
			return Encodings.Ascii.GetBytes(Text);
		}
		#endregion
}
}
