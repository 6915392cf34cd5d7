/*
 * Static helpers for the service: an event-log writer that can be switched on or off, a matched
 * pair of functions that encrypt and decrypt stored passwords, and small wrappers that read and
 * write string values under HKEY_LOCAL_MACHINE. OnStart decrypts SMTPpassword and UserProfilePass
 * from the registry, so those values must have been written as EncryptPassword output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics.Eventing.Reader;
using Microsoft.Win32;
using System.Text;

using System.Linq;

using Kofax.SAL.Client;

using Limilabs.Mail;
using Limilabs.Mail.Headers;

namespace WinService
{
    public class MyFunctions
    {
        

        /// <summary>
        /// Writes to the Application event log only when the Logging value under the service key is
        /// "1". A missing key or value, or any failure creating the source or writing the entry, is
        /// swallowed so logging cannot stop the caller.
        /// </summary>
        public static void logToEvent(string mess)
        {
           
            try
            {
                RegistryKey winRegistry = Registry.LocalMachine.OpenSubKey("SOFTWARE\\KFX Notifier", true);
                if (winRegistry.GetValue("Logging").ToString() == "1") {
                 string sSource = "KFX Notifier";
                 string sLog = "Application";

                 if (!EventLog.SourceExists(sSource))
                  EventLog.CreateEventSource(sSource, sLog);

                 EventLog.WriteEntry(sSource, mess, EventLogEntryType.Information);
                }
            }
            catch (Exception)
            {
            }
        }

        public static String EncryptPassword(String passwordCleartext)
        {
            String passwordPepper = "PASSWORD_PEPPER_PLACEHOLDER";
                
            byte[] passwordCleartextArray = Encoding.Unicode.GetBytes(passwordCleartext);
                    
            using (Aes aes = Aes.Create())
            {
                        
                // Key and IV come from one derivation stream, 32 bytes and then the next 16.
                // DecryptPassword repeats the same calls in the same order, which is what lets it
                // rebuild the identical key and IV.
                var pdb = new Rfc2898DeriveBytes(passwordPepper, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
                aes.Key = pdb.GetBytes(32);
                aes.IV = pdb.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(passwordCleartextArray, 0, passwordCleartextArray.Length);
                        // Closing the crypto stream flushes the final padded block into ms;
                        // reading ms before this would lose the tail.
                        cs.Close();
                    }
                    passwordCleartext = Convert.ToBase64String(ms.ToArray());
                }
            }

            return passwordCleartext;
        }

        public static String DecryptPassword(String passwordDecryptedText)
        {
            string passwordPepper = "PASSWORD_PEPPER_PLACEHOLDER";
            
                
            // Input must be Base64 produced by EncryptPassword. Other text fails in
            // FromBase64String or when padding is removed during decryption.
            byte[] cipherBytes = Convert.FromBase64String(passwordDecryptedText);
                    
            using (Aes aes = Aes.Create())
            {
                       
                var pdb = new Rfc2898DeriveBytes(passwordPepper, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
                aes.Key = pdb.GetBytes(32);
                aes.IV = pdb.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        cs.Close();
                    }
                    passwordDecryptedText = Encoding.Unicode.GetString(ms.ToArray());
                }
            }

            return passwordDecryptedText;
        }

        public static void SetRegistry(string RegLevel, String Key, String Value)
        {


            // CreateSubKey opens the path writable and creates it if absent, so this also works on
            // first run.
            RegistryKey regKey = Registry.LocalMachine.CreateSubKey(RegLevel);
            
            regKey.SetValue(Key, Value);


        }

        public static String GetRegistry(string RegLevel, String Key)
        {

            RegistryKey winRegistry = Registry.LocalMachine.OpenSubKey(RegLevel);

            // GetValue returns null when the name is absent, so callers must make sure the value
            // exists; CheckRegkeyExists can test that first.
            String regValue = winRegistry.GetValue(Key).ToString();
            winRegistry.Close();
            return regValue;
        }

        public static bool CheckRegkeyExists(string RegLevel, String Key)
        {

            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(RegLevel,true);

            // True only when both the subkey and the named value exist.
            if (regKey != null && regKey.GetValue(Key) != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }



    }
}
