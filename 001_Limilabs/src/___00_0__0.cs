using System.IO;

/// <summary>
/// Reads a licence file's text.
/// </summary>
internal static class ___00_0__0
{
    public static string _0(string path)
    {
        return File.ReadAllText(path);
    }
}
