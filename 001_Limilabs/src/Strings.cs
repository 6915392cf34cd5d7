/// <summary>
/// PLACEHOLDER for the missing decoder of the library's hidden strings. It decodes nothing: Get
/// and Decode return their key as text, unresolved, so the classes that hide their strings compile while those
/// strings stay wrong (see the README).
/// </summary>
internal static class Strings
{
    public static string Get(string key)
    {
        return key;
    }

    public static string Decode(string key)
    {
        return key;
    }
}
