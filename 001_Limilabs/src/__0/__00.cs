using System.Globalization;

namespace __0
{
    /// <summary>
    /// PLACEHOLDER for the missing decoder of the library's hidden strings. It decodes nothing: __0
    /// returns its key as text, unresolved, so the classes that hide their strings compile while
    /// those strings stay wrong (see the README).
    /// </summary>
    internal static class __00
    {
        public static string __0(int key)
        {
            return key.ToString(CultureInfo.InvariantCulture);
        }
    }
}
