/*
 * Message-only subtype of BerException whose constructor is internal to the assembly.
 */
using System;
namespace Mail
{
[System.Serializable]
[___0__(0)]
internal class OutOfBandException : BerException {

	#region 함수 
	internal OutOfBandException(string message) : base(message) {
	}

		#endregion
}
}
