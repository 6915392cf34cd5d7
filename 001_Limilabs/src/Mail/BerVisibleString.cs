/*
 * Node for visible strings, keeping content as undecoded raw bytes.
 */
namespace Mail
{
[___0__(0)]
internal class BerVisibleString : BerBase {

		#region 변수 
		public BerVisibleString() : base(BerTag.VisibleString) {
		}

		#endregion
}
}
