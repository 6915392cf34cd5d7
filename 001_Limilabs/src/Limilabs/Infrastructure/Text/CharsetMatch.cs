namespace Limilabs.Infrastructure.Text
{
    /// <summary>
    /// Charset match.
    /// </summary>
    public enum CharsetMatch
    {
        /// <summary>
        /// Empty.
        /// </summary>
        Empty,
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// Specified.
        /// </summary>
        Specified
    }
}
