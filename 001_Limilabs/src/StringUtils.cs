/*
 * String tests that ignore case, using ordinal comparison, so the current culture plays no part.
 */
using System;

[___0__(133)]
class StringUtils {
    public static bool EqualsIgnoreCase(string text, string value) {
        return string.Equals(text, value, StringComparison.OrdinalIgnoreCase);
    }

    public static bool StartsWithIgnoreCase(string text, string value) {
        // A null value throws, while a null text simply returns false.
        Guard.NotNull(value, "value");

        if (text == null)
            return false;

        return text.StartsWith(value, StringComparison.OrdinalIgnoreCase);
    }

    public static bool EndsWithIgnoreCase(string text, string value) {
        Guard.NotNull(value, "value");

        if (text == null)
            return false;

        return text.EndsWith(value, StringComparison.OrdinalIgnoreCase);
    }

    public static bool EqualsAnyIgnoreCase(string text, params string[] values) {
        // True when text equals any entry; a null text matches a null entry, because string.Equals
        // treats two nulls as equal.
        foreach (var val in values)
            if (EqualsIgnoreCase(text, val))
                return true;
        return false;
    }

    public static bool ContainsIgnoreCase(string text, string value) {
        Guard.NotNull(value, "value");
        // text is not checked here, so a null text throws NullReferenceException.
        return text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
