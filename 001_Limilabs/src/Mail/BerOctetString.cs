namespace Mail
{
[CodeSize(0)]
internal class BerOctetString : BerBase {
		#region 변수 
		public BerOctetString() : base(BerTag.OctetString) {
		}

		#endregion
}
}
