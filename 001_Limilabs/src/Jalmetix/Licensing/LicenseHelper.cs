/*
 * Static licensing helpers: one switches RSACryptoServiceProvider between the machine and user key
 * stores for the whole process, and the others ask FilePathSearch for the license file's path and
 * verified status.
 */
#region using

using System.Security.Cryptography;

#endregion

namespace Limilabs.Mail.Licensing
{
    /// <summary>
    /// License file helper
    /// </summary>
    public abstract class LicenseHelper
    {
        public static void UseMachineKeyStore(bool value)
        {
            RSACryptoServiceProvider.UseMachineKeyStore = value;
        }

        public static string GetLicensePath()
        {
            return FilePathSearch.get().GetPathOfLicenseFile();
        }

        public static LicenseStatus GetLicenseStatus()
        {
            return (LicenseStatus)FilePathSearch.get().FindAndVerify();
        }
    }
}
