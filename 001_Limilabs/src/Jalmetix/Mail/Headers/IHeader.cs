namespace Limilabs.Mail.Headers
{
    // ReSharper disable PossibleInterfaceMemberAmbiguity
    /// <summary>
    /// SMTP Header interface
    /// </summary>
    public interface IHeader
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SmtpHeader"/> is dirty.
        /// </summary>
        /// <value><c>true</c> if dirty; otherwise, <c>false</c>.</value>
        bool IsDirty { get; set; }

        /// <summary>
        /// Gets a value indicating whether this header is empty.
        /// </summary>
        /// <value><c>true</c> if empty; otherwise, <c>false</c>.</value>
        bool IsEmpty { get; }

        /// <summary>
        /// Gets key (header name)
        /// </summary>
        string Key { get; }

        /// <summary>
        /// Parses the header value from specified string.
        /// </summary>
        /// <param name="value">The value.</param>
        void ParseHeaderValue(string[] value);

        /// <summary>
        /// Gets the header value.
        /// </summary>
        /// <returns>Header value in the string</returns>
        string[] GetHeaderValue();
    }
    // ReSharper restore PossibleInterfaceMemberAmbiguity
}
