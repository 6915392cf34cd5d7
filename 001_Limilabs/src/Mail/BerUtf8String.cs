/*
 * Holds UTF-8 string text. Write renders from Text, so changing Text alters output while RawData
 * keeps the bytes last read or assigned.
 */
using Limilabs.Mail;
namespace Mail
{
[___0__(57)]
internal class BerUtf8String : BerBase {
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

		public BerUtf8String() : base(BerTag.Utf8String) {
		}

		protected override void ParseRawData(byte[] data) {
			base.ParseRawData(data);

			Text = Encodings.Utf8.GetString(data);
		}

		protected override byte[] RenderRawData() {
			return Encodings.Utf8.GetBytes(Text);
		}
		#endregion
}
}
