/*
 * Dual COM interface that lets COM clients build a mail service from server credentials and adjust
 * the mail library's licensing settings.
 */
using System.Runtime.InteropServices;

namespace MailComWrapper
{
    [ComVisible(true)]
    [Guid("85A24459-0410-4559-8C72-DF2A38EABCBF")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMailServiceFactory
    {
        IMailService Create(string server, string user, string password);
        void UseMachineKeyStore(bool value);
        string GetLicenseFolder();
    }
}
