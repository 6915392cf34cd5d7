/*
 * Constructed node that ignores a failed child parse rather than throwing.
 */
namespace Mail
{
[___0__(0)]
internal class BerSequence : BerStructured {
		#region 변수 

		#endregion
		#region 변수 
		public BerSequence() : base(BerTag.Sequence, false) {
			Constructed = true;
		}

		#endregion
		#region 헤더파일
		#endregion
	}
}
