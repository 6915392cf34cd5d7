namespace Limilabs.Mail
{
    /// <summary>
    /// DKIM validation mode.
    /// </summary>
    public enum DKIMValidationMode
    {
        /// <summary>
        /// First DKIM-Signature header field.
        /// </summary>
        First,
        /// <summary>
        /// Specific selector.
        /// </summary>
        Specific,
        /// <summary>
        /// All compatible DKIM-Signatures.
        /// </summary>
        AtLeastOne,
        /// <summary>
        /// All DKIM-Signatures.
        /// </summary>
        All
    }
}
