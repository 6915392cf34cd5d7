/*
 * Node for octet strings, keeping content as raw bytes with no decoding.
 */
namespace Mail
{
[___0__(0)]
internal class BerOctetString : BerBase {
		#region 변수 
		public BerOctetString() : base(BerTag.OctetString) {
		}

		#endregion
}
}
