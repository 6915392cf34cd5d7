namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// Status of sending a message.
    /// </summary>
    public enum SendMessageStatus
    {
        /// <summary>
        /// All recipients accepted.
        /// </summary>
        Success,

        /// <summary>
        /// Some recipients accepted.
        /// </summary>
        PartialSuccess,

        /// <summary>
        /// Recipients rejected.
        /// </summary>
        Failure
    }
}
