/*
 * Exception for SSPI failures; it keeps the native error code in ExternalException.ErrorCode and
 * can only be created inside this assembly.
 */
using System.Runtime.InteropServices;

namespace Limilabs.Client.Authentication
{
    public class SSPIException : ExternalException
    {
        internal SSPIException(string message, int error_code) : base(message, error_code)
        {
        }
    }
}
