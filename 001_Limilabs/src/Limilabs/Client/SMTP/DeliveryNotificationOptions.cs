using System;

namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// delivery status notification
    /// </summary>
    [Flags]
    [Serializable]
    public enum DeliveryNotificationOptions
    {
        /// <summary>
        /// no notification
        /// </summary>
        None = 0,
        /// <summary>
        /// notify if deliver success
        /// </summary>
        OnSuccess = 2,
        /// <summary>
        /// notify if deliver failed
        /// </summary>
        OnFailure = 4,
        /// <summary>
        /// notify is temporarily delayed
        /// </summary>
        Delay = 8,
        /// <summary>
        /// never notify
        /// </summary>
        Never = 16,
    }
}
