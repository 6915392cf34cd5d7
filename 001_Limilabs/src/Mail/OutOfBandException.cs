using System;
namespace Mail
{
[System.Serializable]
[CodeSize(0)]
internal class OutOfBandException : BerException {

	#region 함수 
	internal OutOfBandException(string message) : base(message) {
	}

		#endregion
}
}
