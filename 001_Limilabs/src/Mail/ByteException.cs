/*
 * Message-only exception derived from BerException, so it is caught along with other BER errors.
 */
using System;
namespace Mail
{
[System.Serializable]
[___0__(0)]
internal class ByteException : BerException {
	#region 헤더파일
	public ByteException(string message) : base(message) {

	}

	#endregion
}
}
