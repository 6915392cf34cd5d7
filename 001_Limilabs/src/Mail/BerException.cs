/*
 * Message-only exception base for BER errors, extended by the parse and out-of-band kinds.
 */
using System;
namespace Mail
{
[System.Serializable]
[___0__(0)]
internal class BerException : System.Exception {

		#region 헤더파일
public BerException(string message) : base(message) {
}

		#endregion
}
}
