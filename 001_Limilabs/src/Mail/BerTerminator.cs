namespace Mail
{
[CodeSize(0)]
internal class BerTerminator : BerBase {

		#region 변수 
		public BerTerminator() : base(BerTag.EndOfContent) {
		}

		#endregion
}
}
