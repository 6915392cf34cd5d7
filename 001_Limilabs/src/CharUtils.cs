/// <summary>
/// Character and byte tests that use ASCII rules only: letters are a-z and A-Z, digits are 0-9, and
/// control means below space (32) or DEL (127).
/// </summary>
[___0__(130)]
class CharUtils {
    public static bool IsSpaceOrTab(char c) {
        return c == ' ' || c == '\t';
    }

    public static bool IsAscii(char c) {
        return c < 128;
    }

    public static bool IsControl(char c) {
        return c < ' ' || c == 127;
    }

    public static bool IsDigit(char c) {
        return c >= '0' && c <= '9';
    }

    public static bool IsLetter(char c) {
        return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
    }

    public static bool IsAscii(byte b) {
        return b < 128;
    }

    public static bool IsControl(byte b) {
        return b < 32 || b == 127;
    }

    /// <summary>
    /// Same control test, but tab (9), line feed (10) and carriage return (13) do not count.
    /// </summary>
    public static bool IsControlExceptTabAndLineBreaks(byte b) {
        return IsControl(b) && b != 9 && b != 10 && b != 13;
    }
}
