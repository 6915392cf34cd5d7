using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Finds the library's licence file beside the application and verifies it: present, for this
/// product, not expired, and signed with the key of the library's strong name. A process without
/// a valid licence runs as a trial, which is old a year after the library's release date.
/// </summary>
[___0__(0)]
internal class FilePathSearch : ILicenseReader
{
    internal const string LicenseFileName = "MailLicense.xml";

    private static readonly FilePathSearch _instance = new FilePathSearch(
        new FileLicenseProvider(LicenseFileName), new AssemblyPublicKeyProvider());

    private readonly FileLicenseProvider _provider;
    private readonly IPublicKeyProvider _publicKey;
    private readonly object _lock = new object();
    private LicenseStatus _status;

    internal FilePathSearch(FileLicenseProvider provider, IPublicKeyProvider publicKey)
    {
        _provider = provider;
        _publicKey = publicKey;
    }

    public static FilePathSearch get()
    {
        return _instance;
    }

    public string GetPathOfLicenseFile()
    {
        return GetLicensePath();
    }

    public LicenseStatus FindAndVerify()
    {
        return Load();
    }

    public string GetLicensePath()
    {
        return _provider.GetPath();
    }

    public LicenseStatus GetLicenseStatus()
    {
        lock (_lock)
        {
            if (_status == LicenseStatus.None)
                _status = Verify();
            return _status;
        }
    }

    public LicenseStatus Load()
    {
        lock (_lock)
        {
            return _status = Verify();
        }
    }

    public bool IsOldTrial()
    {
        if (GetLicenseStatus() == LicenseStatus.Valid)
            return false;
        return DateTime.Now - GetReleaseDate() > TimeSpan.FromDays(365);
    }

    /// <summary>
    /// The date the build stamped on the library; without one the trial counts as old.
    /// </summary>
    private static DateTime GetReleaseDate()
    {
        object[] attributes = typeof(FilePathSearch).Assembly.GetCustomAttributes(typeof(ReleaseDateAttribute), false);
        return attributes.Length == 0 ? DateTime.MinValue : ((ReleaseDateAttribute)attributes[0]).Date;
    }

    private LicenseStatus Verify()
    {
        if (!_provider.IsLicensePresent())
            return LicenseStatus.NotFound;
        try
        {
            LicenseData license = LicenseData.Parse(LicenseDocument.Parse(_provider.Load()).Document);
            if (!license.IsProduct(typeof(FilePathSearch).Assembly.GetName().Name))
                return LicenseStatus.WrongProduct;
            if (!license.IsValidOn(DateTime.Now))
                return LicenseStatus.Expired;

            var key = (RSACryptoServiceProvider)_publicKey.GetPublicKey().Key;
            byte[] data = Encoding.UTF8.GetBytes(license.Id + license.Product + license.Customer + license.Email);
            if (!key.VerifyData(data, "SHA256", Convert.FromBase64String(license.Signature)))
                return LicenseStatus.Invalid;
            return LicenseStatus.Valid;
        }
        catch (Exception ex)
        {
            Limilabs.Client.Log.Write("Licence not valid: " + ex.Message);
            return LicenseStatus.Invalid;
        }
    }
}
