using System;
namespace Mail
{
[System.Serializable]
[CodeSize(0)]
internal class ParseException : BerException {

		#region 헤더파일
	internal ParseException(string message) : base(message) {
	}

		#endregion
}
}
