using System;

/// <summary>
/// Argument check of the classes that hide their strings: a null value is refused.
/// </summary>
internal static class hz
{
    public static void awe(object value, string name)
    {
        if (value == null)
            throw new ArgumentNullException(name);
    }
}
