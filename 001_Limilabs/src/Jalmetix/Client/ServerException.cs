/*
 * Declares a serializable exception that code in this assembly raises with a message, a formatted
 * message or an inner exception; outside code can only catch, derive from or deserialize it.
 */
using System;
using System.Net.Sockets;

namespace Limilabs.Client
{	
	[Serializable]
    public class ServerException : Exception
    {
        internal ServerException(string message) : base(message)
        {
        }
        /// <summary>
        /// String.Format runs before the base constructor, so a placeholder such as {1} with only
        /// one argument throws FormatException instead of this exception.
        /// </summary>
        internal ServerException(string format, params object[] args) : base(String.Format(format,args))
        {
        }
        internal ServerException(string message, Exception innerException) : base(message,innerException)
        {
        }
        /// <summary>
        /// Rebuilds the exception from serialized data.
        /// </summary>
        protected ServerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) 
        {
        }
    }
}
