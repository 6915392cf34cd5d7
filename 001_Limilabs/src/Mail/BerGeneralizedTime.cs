/*
 * Node for generalized time that keeps its content as raw bytes with no decoding.
 */
namespace Mail
{
[___0__(0)]
internal class BerGeneralizedTime : BerBase {

		#region 변수 
		public BerGeneralizedTime() : base(BerTag.GeneralizedTime) {
		}

		#endregion
}
}
