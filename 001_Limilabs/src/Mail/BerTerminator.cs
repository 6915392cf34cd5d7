/*
 * Node for the end-of-content tag, with no behavior beyond BerBase.
 */
namespace Mail
{
[___0__(0)]
internal class BerTerminator : BerBase {

		#region 변수 
		public BerTerminator() : base(BerTag.EndOfContent) {
		}

		#endregion
}
}
