using System;
using System.Threading;
using Limilabs.Mail.Licensing;

/// <summary>
/// The library's start: once a process is found to have no valid licence, a background watcher
/// checks the trial every five minutes and ends the process when the trial is old.
/// </summary>
internal static class Startup
{
    private static readonly object _lock = new object();
    private static bool _started;

    public static void EnsureInitialized()
    {
        lock (_lock)
        {
            if (_started)
                return;
            _started = true;
        }
        new LicenseStatusWatcher(FilePathSearch.get(), OnInvalid).Start();
    }

    private static void OnInvalid(ILicenseReader license)
    {
        Thread.Sleep(TimeSpan.FromMinutes(5));
        if (license.IsOldTrial())
            throw new LicenseInvalidException(Guard.TrialExpired);
    }
}
