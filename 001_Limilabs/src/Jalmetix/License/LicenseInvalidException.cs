/*
 * Exception type for license failures; both constructors are internal, so only this assembly
 * creates instances while outside callers can still catch it.
 */
using System;

namespace Limilabs.Mail.Licensing
{
    public class LicenseInvalidException : Exception
    {
        internal LicenseInvalidException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        internal LicenseInvalidException(string message)
            : base(message)
        {
        }
    }
}
