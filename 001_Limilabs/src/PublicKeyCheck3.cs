/// <summary>
/// Compares the public key of the assembly returned by __0___0_0_._0() with the Base64 key below,
/// and throws when any byte differs.
/// </summary>
[___0__(98)]
internal static class PublicKeyCheck3 {
    internal static byte[] GetActual() {
        return __0___0_0_._0().GetName().GetPublicKey();
    }

    internal static byte[] GetExpected() {
        return System.Convert.FromBase64String("oXB9j8liPdzOWu2QyJFZ9ZC2kecrMRaUb0HPzXvq0lhEUNxIRoWN6I1gjAZzEiJGu5JA/ZfNSaXsE+Fq6NURwMujS6iU7YwUpKelmy+jWsZA3C+wO9cv/DrHaXOhnlxZrcPNOw++6pEC08mCLWDXVT7cikBXtwR5j4Z51wMY91ZQGIMTCCdKnH2p4GzLJ+H4cScJo6zUNSIuTRDnAddgH2bC017aBBaFJivz0Vz9TMqQg3Kt75ZHYU6H0DATfoZdHKT5/pkCIJ9bmzFqxq55d57O87l7q+J3mRS5I56B8TCYXzwm97Y4pe4ZRRAUtl8rETMLBci2u0N8u4lS3+9a9w==");
    }

    /// <summary>
    /// Loops over expected.Length bytes; the first inequality throws the shared mismatch exception,
    /// and a full match returns normally.
    /// </summary>
    public static void Verify() {
        for (int i = 0; i < expected.Length; i++)
            if (expected[i] != actual[i])
                throw mismatch;
    }

    private static readonly byte[] actual = GetActual();

    private static readonly byte[] expected = GetExpected();

    private static readonly System.Exception mismatch = new System.Exception("");
}
