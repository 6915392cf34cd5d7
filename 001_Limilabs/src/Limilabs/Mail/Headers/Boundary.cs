namespace Limilabs.Mail.Headers;

/// <summary>
/// String constants used when writing header values.
/// </summary>
static class Boundary
{
    /// <summary>
    /// The value of a header written without content, such as "Bcc:" when its addresses are hidden.
    /// </summary>
    public const string Empty = "";
}
