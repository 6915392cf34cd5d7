/*
 * Node for relative object identifiers, keeping content as undecoded raw bytes.
 */
namespace Mail
{
[___0__(0)]
internal class BerRelativeOid : BerBase {
		#region 변수 
		public BerRelativeOid() : base(BerTag.RelativeOid) {
		}

		#endregion
}
}
