/*
 * Fixes the derivation to SHA-256 with a 64-byte block and 32-byte output, the values its
 * constants repeat.
 */
using System.Security.Cryptography;

namespace Mail
{
[___0__(0)]
internal class HashKdfSha256 : HashKdf {
	#region 변수 

	#endregion
	#region 함수 

	private const int BlockLength = 0x40;

	private const int HashLength = 32;

	public HashKdfSha256() : base(SHA256.Create(), SHA256.Create(), 0x40, 32) {
	}

		#endregion
}
}
