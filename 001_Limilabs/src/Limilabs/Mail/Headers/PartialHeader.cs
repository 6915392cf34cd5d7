namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// Parameters of a message/partial Content-Type (RFC 2046 5.2.2).
    /// </summary>
    internal static class PartialHeader
    {
        public const string Id = "id";
        public const string Number = "number";
        public const string Total = "total";
    }
}
