/*
 * COM-creatable entry point with a fixed ProgId that hands out MailService instances and passes
 * licensing settings straight to the mail library's LicenseHelper.
 */
using System;
using System.Runtime.InteropServices;
using Limilabs.Mail.Licensing;

namespace MailComWrapper
{
    [ComVisible(true)]
    [Guid("92604522-8EC0-4847-B15A-F4BCF19B7859")]
    [ProgId("MailComWrapper.MailServiceFactory")]
    public sealed class MailServiceFactory : IMailServiceFactory
    {
        public IMailService Create(string server, string user, string password)
        {
            // Only stores the values; no connection is made until GetSubjects runs.
            return new MailService(server, user, password);
        }

        public void UseMachineKeyStore(bool value)
        {
            LicenseHelper.UseMachineKeyStore(value);
        }

        public string GetLicenseFolder()
        {
            return LicenseHelper.GetLicensePath();
        }
    }
}
