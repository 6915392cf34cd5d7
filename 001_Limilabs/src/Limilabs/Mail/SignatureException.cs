using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Limilabs.Mail
{
    /// <summary>
    /// This exception is thrown when there is a problem with the S/MIME signature.
    /// </summary>
    [Obfuscation(Feature = "Apply to member * when property: renaming", Exclude = true)]
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class SignatureException : Exception
    {
        internal SignatureException(string message) : base(message)
        { }

        internal SignatureException(string message, Exception innerException) : base(message, innerException)
        { }

#if !NET5_0_OR_GREATER
        private SignatureException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
#endif
    }
}
