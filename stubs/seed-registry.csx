// Seeds HKEY_LOCAL_MACHINE\SOFTWARE\KFX Notifier (Mono keeps it in files) from a plain settings
// file of key=value lines, as the service's installer would have left it. Run with Mono's csharp:
//   KFX_SETTINGS=stubs/kfx-notifier.settings csharp -r:WinService.exe stubs/seed-registry.csx
// The passwords are stored through MyFunctions.EncryptPassword, which DecryptPassword reverses.
var settings = Environment.GetEnvironmentVariable("KFX_SETTINGS") ?? "kfx-notifier.settings";
using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\KFX Notifier"))
{
    foreach (var raw in System.IO.File.ReadAllLines(settings))
    {
        var line = raw.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
            continue;
        var eq = line.IndexOf('=');
        var name = line.Substring(0, eq).Trim();
        var value = line.Substring(eq + 1).Trim();
        if (name == "SMTPpassword" || name == "UserProfilePass")
            value = WinService.MyFunctions.EncryptPassword(value);
        key.SetValue(name, value);
    }
}
Console.WriteLine("Seeded SOFTWARE\\KFX Notifier from " + settings);
