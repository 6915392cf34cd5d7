namespace Limilabs.Mail
{
    /// <summary>
    /// Email priority.
    /// </summary>
    public enum GenericPriority
    {
        /// <summary>
        /// low priority
        /// </summary>
        Low,
        /// <summary>
        /// normal priority
        /// </summary>
        Normal,
        /// <summary>
        /// high priority
        /// </summary>
        High
    }
}
