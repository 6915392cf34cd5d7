namespace Limilabs.Mail.Headers;

/// <summary>
/// String helpers for header values.
/// </summary>
static class HeaderValueExtensions
{
    /// <summary>
    /// The value in lower case, independent of the current culture (header names, keywords and
    /// domains are case-insensitive).
    /// </summary>
    public static string HeaderValueToLower(this string value)
    {
        if (value == null)
            return null;

        return value.ToLowerInvariant();
    }
}
