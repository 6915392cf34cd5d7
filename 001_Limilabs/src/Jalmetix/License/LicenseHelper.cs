/*
 * Static helpers: one sets RSACryptoServiceProvider's process-wide machine-key-store flag, the
 * other returns the application domain's base directory.
 */
using System;
using System.Security.Cryptography;

namespace Jalmetix.License
{
    public class LicenseHelper
    {
        static public void UseMachineKeyStore(bool value) {
            RSACryptoServiceProvider.UseMachineKeyStore = value;
        }
        static public string GetLicenseFolder() {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
