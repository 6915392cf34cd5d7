/// <summary>
/// Compares the public key token of the assembly returned by __0___0_0_._0() with a Base64 value;
/// Verify throws the shared exception on the first differing byte.
/// </summary>
[___0__(73)]
internal static class PublicKeyTokenCheck1 {
    internal static byte[] GetActual() {
        return __0___0_0_._0().GetName().GetPublicKeyToken();
    }

    internal static byte[] GetExpected() {
        return System.Convert.FromBase64String("y7hJJs3oOsE=");
    }

    public static void Verify() {
        for (int i = 0; i < expected.Length; i++)
            if (expected[i] != actual[i])
                throw mismatch;
    }

    private static readonly byte[] actual = GetActual();

    private static readonly byte[] expected = GetExpected();

    private static readonly System.Exception mismatch = new System.Exception("");
}
