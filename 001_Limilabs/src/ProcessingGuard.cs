/// <summary>
/// The licence check while a message is processed (its parts sorted after parsing), as
/// Guard.Check before a command: a process without a valid licence runs as a trial, and an old
/// trial is refused.
/// </summary>
internal static class ProcessingGuard
{
    public static void Check()
    {
        if (FilePathSearch.get().IsOldTrial())
            throw new Limilabs.Mail.Licensing.LicenseInvalidException(Guard.TrialExpired);
    }
}
