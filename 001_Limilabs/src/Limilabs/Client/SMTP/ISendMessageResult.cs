using System.Collections.Generic;

namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// Result of sending multiple recipients.
    /// </summary>
    public interface ISendMessageResult
    {
        /// <summary>
        /// Gets the status of send message result.
        /// </summary>
        SendMessageStatus Status { get; }

        /// <summary>
        /// Gets the rejected recipients.
        /// </summary>
        List<string> RejectedRecipients { get; }

        /// <summary>
        /// Gets the approved recipients.
        /// </summary>
        List<string> ApprovedRecipients { get; }

        /// <summary>
        /// Gets the rejected sender.
        /// </summary>
        bool FromRejected { get; }

        /// <summary>
        /// Gets the list of general errors.
        /// </summary>
        List<SmtpResponse> GeneralErrors { get; }

        /// <summary>
        /// Gets the all responses.
        /// </summary>
        List<SmtpResponse> AllResponses { get; }

        /// <summary>
        /// Gets the rejected recipients errors.
        /// </summary>
        Dictionary<string, SmtpResponse> RejectedRecipientsErrors { get; }
    }
}
