/*
 * A public exception whose constructors are all internal, so code outside the library can catch it
 * but cannot create it; ResponseReader uses the inner-exception form to wrap read failures.
 */
using System;

namespace Limilabs.Client
{
    [Serializable]
    public class ServerException : Exception
    {
        internal ServerException(string message)
            : base(message)
        {
        }

        internal ServerException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        internal ServerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
