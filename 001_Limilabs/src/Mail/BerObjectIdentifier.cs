/*
 * Wraps object identifier content in an ObjectIdentifier on parse and writes Identifier.RawData.
 * Replacing Identifier therefore changes what Write emits but not RawData.
 */
namespace Mail
{
[___0__(47)]
internal class BerObjectIdentifier : BerBase {
		#region 변수 
		private ObjectIdentifier identifier;

		public ObjectIdentifier Identifier {
			get {
				return identifier;
			}
			set {
				identifier = value;
			}
		}

		#endregion
		#region 변수 

		public BerObjectIdentifier() : base(BerTag.ObjectIdentifier) {
		}

		#endregion
		#region 함수 

		protected override void ParseRawData(byte[] data) {
			base.ParseRawData(data);

			Identifier = new ObjectIdentifier(data);
		}

		protected override byte[] RenderRawData() {
			return Identifier.RawData;
		}
		#endregion
}
}
