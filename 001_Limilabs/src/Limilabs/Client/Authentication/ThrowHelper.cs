using System;

namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// Throws the errors of the security API wrappers.
    /// </summary>
    internal static class ThrowHelper
    {
        /// <summary>
        /// Refuses <paramref name="value"/>: the operation is not supported here.
        /// </summary>
        public static void NotSupportedException(object value, string message)
        {
            throw new NotSupportedException(message);
        }
    }
}
