using System;

namespace Mail
{
/// <summary>
/// Checks of the values a method is given.
/// </summary>
internal static class RuntimeCheck {
	/// <summary>
	/// Throws ArgumentNullException when the value is null.
	/// </summary>
	public static void Verify(object value, string name) {
		if (value == null) {
			throw new ArgumentNullException(name);
		}
	}
}
}
