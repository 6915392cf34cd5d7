/// <summary>
/// Start of the protocol clients: the library's start, once a process.
/// </summary>
internal static class Initialize
{
    public static void Do()
    {
        Startup.EnsureInitialized();
    }
}
