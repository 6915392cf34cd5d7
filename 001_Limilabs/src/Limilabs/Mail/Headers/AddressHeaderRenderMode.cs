namespace Limilabs.Mail.Headers;

/// <summary>
/// How an address header (for example Bcc) is written.
/// </summary>
public enum AddressHeaderRenderMode
{
    /// <summary>
    /// The header is not written at all.
    /// </summary>
    NoHeader,
    /// <summary>
    /// The header is written with an empty value when it holds any address.
    /// </summary>
    EmptyHeader,
    /// <summary>
    /// The header is written with all its addresses.
    /// </summary>
    Full,
}
