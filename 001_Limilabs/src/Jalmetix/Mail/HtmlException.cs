/*
 * A serializable exception with internal message constructors, so code outside this assembly can
 * catch it but cannot build it from a message.
 */
namespace Limilabs.Mail
{
    [System.Serializable]
    public class HtmlException : System.Exception
    {
        internal HtmlException(string message) : base(message){ }

        internal HtmlException(string message, System.Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Lets deserialization restore the base exception's state.
        /// </summary>
        protected HtmlException(System.Runtime.Serialization.SerializationInfo info,
                                System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }
    }
}
