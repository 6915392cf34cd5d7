/*
 * Message-only subtype of BerException with an assembly-internal constructor.
 */
using System;
namespace Mail
{
[System.Serializable]
[___0__(0)]
internal class ParseException : BerException {

		#region 헤더파일
	internal ParseException(string message) : base(message) {
	}

		#endregion
}
}
