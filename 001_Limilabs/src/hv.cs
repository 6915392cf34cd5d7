using System.Globalization;

/// <summary>
/// PLACEHOLDER for the missing decoder of the library's hidden strings. It decodes nothing: avv
/// returns its key as text, unresolved, so the classes that hide their strings compile while those
/// strings stay wrong (see the README).
/// </summary>
internal static class hv
{
    public static string avv(int key)
    {
        return key.ToString(CultureInfo.InvariantCulture);
    }
}
