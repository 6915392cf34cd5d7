namespace Limilabs.Mail.Licensing
{
    /// <summary>
    /// What the licence check found (LicenseHelper.GetLicenseStatus); the values are those of the
    /// check's own status.
    /// </summary>
    public enum LicenseStatus
    {
        None = 0,
        Valid = 1,
        NotFound = 2,
        Invalid = 3,
        Expired = 4,
        Trial = 5,
        TrialExpired = 6,
        WrongProduct = 7,
        WrongVersion = 8,
        Error = 9,
    }
}
