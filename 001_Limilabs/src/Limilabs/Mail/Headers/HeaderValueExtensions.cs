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

    /// <summary>
    /// The value as a decimal number, or null when it is missing or not a number.
    /// </summary>
    public static int? ToInt32(this string value)
    {
        int result;
        if (int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result))
            return result;

        return null;
    }
}
