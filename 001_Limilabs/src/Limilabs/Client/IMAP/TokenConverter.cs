namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Reads numbers out of reply parts.
    /// </summary>
    internal static class TokenConverter
    {
        /// <summary>
        /// The part's number; null when the part is missing, NIL or not a number.
        /// </summary>
        public static long? ToNullableLong(TokenPart part)
        {
            return long.TryParse(part?.GetString(), out long value) ? value : (long?)null;
        }
    }
}
