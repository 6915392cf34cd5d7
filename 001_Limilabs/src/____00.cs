/// <summary>
/// PLACEHOLDER for the missing decoder of the library's hidden strings. It decodes nothing: _0
/// returns its key as text, unresolved, so the classes that hide their strings compile while those
/// strings stay wrong (see the README).
/// </summary>
internal static class ____00
{
    public static string _0(string key)
    {
        return key;
    }
}
