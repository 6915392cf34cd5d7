/// <summary>
/// PLACEHOLDER for the missing decoder of the library's hidden strings. It decodes nothing: Get
/// returns its key as text, unresolved, so the classes that hide their strings compile while those
/// strings stay wrong (see the README).
/// </summary>
internal static class Constants
{
    public static string Get(string key)
    {
        return key;
    }
}
