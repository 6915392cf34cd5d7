/*
 * Holds IA5 string text decoded with Encodings.Utf8. Write renders from Text, so RawData keeps the
 * read bytes after Text is edited.
 */
using Limilabs.Mail;
namespace Mail
{
[___0__(57)]
internal class BerIa5String : BerBase {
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

		public BerIa5String() : base(BerTag.Ia5String) {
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
