/*
 * Fixes the derivation to SHA-1 with a 64-byte block and 20-byte output, the values its constants
 * repeat.
 */
using System.Security.Cryptography;

namespace Mail
{
[___0__(0)]
internal class HashKdfSha1 : HashKdf {
	#region 변수 

	#endregion
	#region 함수 

	private const int BlockLength = 0x40;

	private const int HashLength = 20;

	public HashKdfSha1() : base(SHA1.Create(), SHA1.Create(), 0x40, 20) {
	}

		#endregion
}
}
