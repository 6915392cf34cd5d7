namespace Limilabs.Mail.Headers;

/// <summary>
/// What writing a header value needs at least, from the least to the most demanding.
/// </summary>
enum EncodingMethod
{
    /// <summary>
    /// Plain ASCII text: it can be written as it is.
    /// </summary>
    Plain,
    /// <summary>
    /// Non-ASCII text that can be written in ASCII as RFC 2047 encoded words (display names).
    /// </summary>
    Encoded,
    /// <summary>
    /// Non-ASCII text that has no encoded form (an address itself) and needs UTF-8 headers.
    /// </summary>
    Utf8,
}
