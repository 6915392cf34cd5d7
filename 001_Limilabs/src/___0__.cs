/// <summary>
/// Both classes sum the IL byte length of every method declared on __0_0_0_0_, static and instance,
/// public and non-public, skipping methods with no body. They throw when the sum differs from the
/// _0 value of the ___0__ attribute on that type. CodeSizeCheck2 is the one DelayedCheck runs after
/// its delay.
/// </summary>
[___0__(119)]
internal class CodeSizeCheck {
    public static void Run() {
        // GetMethods returns no constructors, so constructor IL is not part of the total.
        var methods = typeof (__0_0_0_0_).GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        int total = 0;
        foreach (
            var method in methods) {
            System.Reflection.MethodBody body = method.GetMethodBody();
            if (body != null) {
                int size = body.GetILAsByteArray().Length;
                total += size;
            }
        }

        // Takes the first ___0__ attribute on the type; if the type has none, indexing [0] throws.
        if (total != ((___0__)typeof (__0_0_0_0_).GetCustomAttributes(typeof (___0__), false)[0])._0)
            throw new System.Exception("");
    }
}

[___0__(119)]
class CodeSizeCheck2 {
    public static void Run() {
        var methods = typeof (__0_0_0_0_).GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        int total = 0;
        foreach (
            var method in methods) {
            System.Reflection.MethodBody body = method.GetMethodBody();
            if (body != null) {
                int size = body.GetILAsByteArray().Length;
                total += size;
            }
        }

        if (total != ((___0__)typeof (__0_0_0_0_).GetCustomAttributes(typeof (___0__), false)[0])._0)
            throw new System.Exception("");
    }
}
