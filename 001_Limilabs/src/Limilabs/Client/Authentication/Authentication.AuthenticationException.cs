/*
 * Exception for authentication failures; its internal constructor means only this assembly can
 * throw it.
 */
using System;

namespace Limilabs.Client.Authentication
{
    [Serializable]
    public class AuthenticationException : Exception
    {
        internal AuthenticationException(string message) : base(message)
        {
        }
    }
}
