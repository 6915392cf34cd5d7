/// <summary>
/// Declares the licensing contracts. A loader reports whether license text exists and returns it, a
/// reader yields a LicenseStatus and a license path, a display shows progress and errors, and a
/// provider hands out the public key.
/// </summary>
internal interface ILicenseLoader
{
    bool IsLicensePresent();
    string Load();
}

internal interface ILicenseReader
{
    LicenseStatus Load();
    string GetLicensePath();
    LicenseStatus GetLicenseStatus();
    bool IsOldTrial();
}

internal enum LicenseStatus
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

internal interface IStatusDisplay
{
    void ShowProcessName(string name);
    void ShowError(string message);
    void ShowInfo(string message);
    void Close();
}

internal interface IPublicKeyProvider
{
    KeyHolder GetPublicKey();
}

internal enum RegistryHive : uint
{
    /// <summary>
    /// 2147483649 is 0x80000001, the Win32 predefined handle for HKEY_CURRENT_USER.
    /// </summary>
    CurrentUser = 2147483649u,
}
