using Limilabs.Mail.Headers;

namespace Limilabs.Mail.Tools
{
    /// <summary>
    /// One bounced recipient found by <see cref="Bounce"/>: the address, what happened to the
    /// message for it, the status code and the reason the reporting server gave.
    /// </summary>
    public class BounceResult
    {
        /// <summary>
        /// What <see cref="Bounce.Examine"/> returns when no examiner found a bounce.
        /// </summary>
        public static readonly BounceResult NOTABOUNCE = new BounceResult();

        /// <summary>
        /// The recipient's address, as the report names it.
        /// </summary>
        public string Recipient { get; set; }

        /// <summary>
        /// Failed or delayed.
        /// </summary>
        public DSNAction Action { get; set; }

        /// <summary>
        /// The status code (RFC 3463), e.g. 5.1.1.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// The diagnostic the reporting server gave.
        /// </summary>
        public string Reason { get; set; }
    }
}
